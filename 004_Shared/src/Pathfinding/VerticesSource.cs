/*
 * Ordered list of 2D vertices that reports its bounding rectangle and saves and loads itself in
 * two ways. One is a storage folder tree with one x/y folder per vertex; the other is a flat float
 * array passed through a binary serializer that both reads and writes.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared.BinarySerializer;

namespace Pathfinding
{
    public class VerticesSource : IDataStruct, ISerializable
    {
        private List<Geom2d.Vector> mVertices = new List<Geom2d.Vector>();
        
        public VerticesSource()
        {
        }

        public int Count
        {
            get
            {
                return mVertices.Count;
            }
        }

        public void Append(Geom2d.Vector vertex)
        {
            mVertices.Add(vertex);
        }

        public Geom2d.Vector this[int id]
        {
            get
            {
                return mVertices[id];
            }
        }

        public Geom2d.Rect Bounds
        {
            get
            {
                // An empty list gives Rect.Empty. Otherwise the rectangle starts as the first
                // vertex alone and grows to include each other vertex.
                if (mVertices.Count == 0)
                {
                    return Geom2d.Rect.Empty;
                }
                var bounds = new Geom2d.Rect(mVertices[0], mVertices[0]);
                for (int i = 1; i < mVertices.Count; ++i)
                {
                    bounds.Union(mVertices[i]);
                }
                return bounds;
            }
        }

        public void Deserialize(StorageFolder from)
        {
            mVertices.Clear();
            // Reads from the "vertices" subfolder that Serialize writes, and casts every item in
            // it to a storage folder holding x and y.
            from = from.GetFolder("vertices");
            foreach (StorageFolder item in from.Items)
            {
                var vert = new Geom2d.Vector(item.GetItemAsFloat("x"), item.GetItemAsFloat("y"));
                mVertices.Add(vert);
            }
        }

        public void Serialize(StorageFolder to)
        {
            var folder = new StorageFolder("vertices");

            to.AddItem(folder);
            for (int i = 0; i < mVertices.Count; ++i)
            {
                var item = new StorageFolder("vertex");
                item.AddItem(new StorageFloat("x", mVertices[i].x));
                item.AddItem(new StorageFloat("y", mVertices[i].y));
                folder.AddItem(item);
            }
        }

        public bool Serialize(IBinarySerializer dst)
        {
            float[] t = null;
            // One method serves both directions, chosen by whether dst reads or writes.
            if( dst.isReader() )
            {
                dst.Add(ref t);
                int cnt = t.Length;
                DBG.Diagnostics.Assert(cnt % 2 == 0);
                mVertices.Clear();
                int n = 0;
                // C# evaluates arguments left to right, so the two t[n++] reads yield x then y. A
                // trailing odd float is ignored by the n + 1 < cnt test.
                while (n + 1 < cnt)
                {
                    mVertices.Add(new Geom2d.Vector(t[n++], t[n++]));
                }
            }
            else
            {
                // Interleaves the coordinates: vertices (1, 2) and (3, 4) become [1, 2, 3, 4].
                t = new float[mVertices.Count * 2];
                for (int i = 0; i < mVertices.Count; ++i)
                {
                    t[i * 2] = mVertices[i].x;
                    t[i * 2 + 1] = mVertices[i].y;
                }
                dst.Add(ref t);
            }
            return true;
        }
    }
}
