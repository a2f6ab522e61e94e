/*
 * EmptyResource is a resource with no content of its own, only a declared TotalMemory and a
 * reference count. Its unit test builds a random two-level tree of attached resources. It then
 * checks that each node's Memory equals its own total plus its children's returned memory, divided
 * by its active user count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Utils.ResourceTracker {
    [Guid("784BBBE4-755A-481A-A413-683D9110C6BB")]
    internal class EmptyResource : AnyResource {
        /// <summary>
        /// Takes the first reference at construction, so a new instance starts with one active
        /// user.
        /// </summary>
        public EmptyResource() {
            AddRef();
        }

        public EmptyResource(int size) : this() {
            TotalMemory = size;
        }
        public override string ResourceTypeName {
            get { return "EmptyResource"; }
        }

        [UT.UTAttribute("ResourceTracker.EmptyResource")]
        static void UT(UT.IUTest test) {
            // The root gets zero memory, so its Memory should equal only the sum Rec returns.
            var root = new EmptyResource(0);
            int itvMem = Rec(2, root, test);
            test.Equal(itvMem, root.Memory);
        }

        /// <summary>
        /// Returns the summed expected memory of the children still attached to root; returns 0
        /// once depth reaches zero.
        /// </summary>
        static int Rec(int depth, EmptyResource root, UT.IUTest test) {
            if (depth > 0) {
                List<EmptyResource> ls = new List<EmptyResource>();
                List<int> itvMem = new List<int>();
                for (int i = test.RandomInt(5) + 2; --i >= 0;) {
                    int mult = test.RandomInt(10);
                    int cnt = test.RandomInt(3) + 1;
                    // For example, mult 4 and cnt 3 give total 12, and with three users Memory is
                    // expected to be 4.
                    int total = mult*cnt;
                    var elm = new EmptyResource(total);
                    for (int j = 1; j < cnt; j++) {
                        elm.AddRef();
                    }
                    test.Equal(elm.ActieUsersNumber, cnt);
                    test.Equal(elm.TotalMemory, total);
                    test.Equal(elm.Memory, mult);
                    root.Attach(elm);
                    ls.Add(elm);
                    itvMem.Add(total);
                }
                // One child is detached before recursing, so neither its memory nor its subtree
                // counts toward the expected sums.
                int toDetach = test.RandomInt(ls.Count);
                root.Detach(ls[toDetach]);
                ls.RemoveAt(toDetach);
                itvMem.RemoveAt(toDetach);
                for (int i = 0; i < ls.Count; i++) {
                    int rtm = Rec(depth - 1, ls[i], test);
                    // Integer division mirrors the per-user split that Memory is expected to use.
                    itvMem[i] = (itvMem[i] + rtm)/ls[i].ActieUsersNumber;
                    test.Equal(itvMem[i], ls[i].Memory);
                }
                // Detached after its check, so this child is dropped from the sum returned to the
                // caller.
                toDetach = test.RandomInt(ls.Count);
                root.Detach(ls[toDetach]);
                ls.RemoveAt(toDetach);
                itvMem.RemoveAt(toDetach);
                int res = 0;
                foreach (var i in itvMem) {
                    res += i;
                }
                return res;
            }
            return 0;
        }

        public override string ToString() {
            return string.Format("{0}x{1}={2}", Memory, ActieUsersNumber, TotalMemory);
        }
    }
}
