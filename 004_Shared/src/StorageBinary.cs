/*
 * Binary stream for bulk file i/o by CRawStorageDataUser objects. It wraps a stream the caller
 * owns and keeps open; a data user writes itself through Writer in Serialize and reads itself back
 * through Reader in Deserialize, in the same order. Strings go as UTF-8 with a length prefix.
 * Each read or write starts where the previous one stopped, so several data users can share one
 * stream one after another.
 */
using System;
using System.IO;
using System.Text;

public class StorageBinary
{
    private readonly Stream mStream;
    private BinaryReader mReader;
    private BinaryWriter mWriter;

    public StorageBinary(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        mStream = stream;
    }

    public BinaryReader Reader
    {
        get
        {
            if (mReader == null)
            {
                mReader = new BinaryReader(mStream, Encoding.UTF8, true);
            }
            return mReader;
        }
    }

    public BinaryWriter Writer
    {
        get
        {
            if (mWriter == null)
            {
                mWriter = new BinaryWriter(mStream, Encoding.UTF8, true);
            }
            return mWriter;
        }
    }

    //! прочитать data user из текущей позиции стрима
    public void DeserializeToDataUser(CRawStorageDataUser user)
    {
        // Called from the CRawStorageDataUser constructor, so the user's own constructor body has
        // not run yet when its Deserialize reads.
        user.Deserialize(this);
    }
}
