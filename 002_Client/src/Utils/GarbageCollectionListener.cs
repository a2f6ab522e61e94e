/*
 * Logs garbage collections by polling, each frame, every generation's collection count from
 * MinGeneration to MaxGeneration against its stored count.
 */
using UnityEngine;
using System;
using Utils;

namespace Utils
{
    public class GarbageCollectionListener: MonoBehaviour
    {
        public int MinGeneration;
        public int MaxGeneration = 2;  

        private int[] counts;

        void Start(){
            // One slot per generation, both bounds inclusive; zero start means the first Update
            // logs earlier collections.
            counts = new int[MaxGeneration - MinGeneration + 1];
            DontDestroyOnLoad(gameObject);
        }

        void OnCollection(int generation)
        {
            Log.d("Garbage collection for generation {0} at {1}", generation, DateTime.Now);
        }

        public void Update()
        {
            for(int generation = MinGeneration; generation < MaxGeneration + 1; ++generation){
                int index = generation - MinGeneration;

                int new_value = GC.CollectionCount(generation);
                // Several collections within one frame yield one log line.
                if (new_value != counts[index]){
                    counts[index] = new_value;
                    OnCollection(generation);
                }
            }
        }
    }
}
