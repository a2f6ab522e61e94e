/*
 * Packs numbers into a network message using a one-byte mask. Each pack call tries a shorter
 * encoding and records in the next mask bit whether it used it, and the reading side uses that bit
 * to decide how many bytes to read. A packer built without a reader is in write mode: it buffers
 * values in a pooled ProtocolWriter until Finish emits the mask followed by the buffer. A packer
 * built with a reader reads the mask byte at once. Writer and reader must make the same calls in
 * the same order, at most eight per packer, because bit positions follow call order.
 */
using Shared.BinarySerializer;
using Shared.Pool;
using DBG;
using System;

namespace Shared.Protocol
{
    /// <summary>
    /// Динамически упаковывает и распаковывает в/из сетевого пакета данные до 
    /// побайтной точности, используя разряды битовой маски.
    /// </summary>
    public struct DataPacker
    {
        /// <summary>
        /// Number of mask bits, 8. Each pack call uses one bit, so a packer takes at most eight
        /// calls.
        /// </summary>
        static readonly int mBitSize = 8 * sizeof(byte);
        /// <summary>
        /// Bit i is set when the i-th pack call used its short encoding.
        /// </summary>
        private byte mByteMask;
        /// <summary>
        /// Index of the next mask bit, advanced by every PushFlag or PopFlag. Because the packer is
        /// a struct, a copy keeps its own position and mask, so pass it by ref.
        /// </summary>
        private int mCurPos;
        private IBinarySerializer mReader; // Serialize
        /// <summary>
        /// Non-null only in write mode; every pack method uses this null check to choose between
        /// writing and reading.
        /// </summary>
        private ProtocolWriter mDataWriter; // Deserialize

        /// <summary>
        /// Конструктор класса-обертки, используемый в деcериализации
        /// </summary>
        /// <param name="maskByteSize"></param>
        public DataPacker(int maskByteSize)
        {
            // Only a one-byte mask is used; the size is checked by assertion and is not stored.
            // The buffer comes from the pool and goes back to it in Finish.
            ; DBG.Diagnostics.Assert(maskByteSize == 1, "Support of mask size larger than 1 is not implemented yet");
            mByteMask = 0;
            mCurPos = 0;
            mReader = null;
            mDataWriter = ObjectPool<ProtocolWriter>.Allocate();
        }

        /// <summary>
        /// Конструктор класса-обертки, используемый в сериализации
        /// </summary>
        /// <param name="maskByteSize"></param>
        /// <param name="reader"></param>
        public DataPacker(int maskByteSize, IBinarySerializer reader)
        {
            ; DBG.Diagnostics.Assert(maskByteSize == 1, "Support of mask size larger than 1 is not implemented yet");
            // The mask byte is read before any value, matching Finish, which writes it ahead of
            // the buffered data.
            mByteMask = 0; reader.Add(ref mByteMask);
            mCurPos = 0;
            mReader = reader;
            mDataWriter = null;
        }

        /// <summary>
        /// метод, обязательный для вызова перед передачей адреса в сеть.
        /// </summary>
        /// <param name="writeTo"></param>
        public void Finish(DataWriter writeTo)
        {
            // In read mode there is nothing to emit. In write mode the mask goes first, then the
            // buffered values, and then the pooled writer is freed. Call Finish after the last
            // pack call, because the mask is written here in full.
            if (mDataWriter != null) 
            { 
                writeTo.Add(ref mByteMask); 
                writeTo.AppendBy(mDataWriter);
                ObjectPool<ProtocolWriter>.Free(ref mDataWriter);
            }
        }


        /// <summary>
        /// Устанавливает message как флаг i-тый бит поля
        /// </summary>
        /// <param name="flag"></param>
        private void PushFlag(bool flag)
        {
            // Only set bits are written; a false flag leaves the bit at its initial zero and just
            // advances the position.
            if (flag)
                mByteMask = (byte)(mByteMask | (1 << mCurPos));
            ++mCurPos;
        }

        private bool PopFlag()
        {
            // Reads the bit at the current position and then advances, in the same order PushFlag
            // used.
            bool flag = 0 != (mByteMask & (1 << mCurPos)); ++mCurPos;
            return flag;
        }

        //===========================================================================
        // Метод для работы с целочисленными типами
        //===========================================================================
        /// <summary>
        /// Упаковывает целочисленное значение (четырехбайтное) в однобайтное
        /// </summary>
        /// <param name="value"></param>
        public void IntAsByte(ref int value)
        {
            // Once eight flags are used, the call returns without writing or reading and leaves
            // value unchanged.
            DBG.Diagnostics.Assert(mCurPos < mBitSize);
            if (mCurPos >= mBitSize)
            {
                return;
            }

            if (mDataWriter != null)
            {
                // сериализация
                if (value >= byte.MinValue && value <= byte.MaxValue)
                {
                    // Values from 0 to 255 take one byte with the flag set. For example, 200 is
                    // sent as one byte, while 300 or -1 are sent as the full four-byte int with
                    // the flag clear.
                    byte newValue = (byte)value;
                    mDataWriter.Add(ref newValue);
                    PushFlag(true);
                }
                else
                {
                    mDataWriter.Add(ref value);
                    PushFlag(false);
                }
            }
            else if (PopFlag()) // десериализация
            {
                // Flag set: read one byte and widen it back to int, so 200 comes back exactly.
                byte newValue = 0;
                mReader.Add(ref newValue);
                value = newValue;
            }
            else
            {
                mReader.Add(ref value);
            }
        }


        //===========================================================================
        // Метод для работы с числами с плавающей точкой
        //===========================================================================
        /// <summary>
        /// Упаковывает значение с плавающей точкой (четырехбайтное) в однобайтное
        /// </summary>
        /// <param name="value"></param>
        public void FloatAsByte(ref float value)
        {
            DBG.Diagnostics.Assert(mCurPos < mBitSize);
            if (mCurPos >= mBitSize)
            {
                return;
            }

            if (mDataWriter != null)
            {
                // сериализация
                if (value >= 0.0f && value <= 1.0f)
                {
                    // Values in 0..1 become one byte rounded to nearest: 0.5 gives 0.5*255+0.5 =
                    // 128, which reads back as 128/255 ≈ 0.502, so the error is at most about
                    // 1/510. Anything outside that range goes as a full float, and so does NaN
                    // because it fails both comparisons.
                    byte newValue = (byte)(value * 255.0f + 0.5f);
                    mDataWriter.Add(ref newValue);
                    PushFlag(true);
                }
                else
                {
                    mDataWriter.Add(ref value);
                    PushFlag(false);
                }
            }
            else if (PopFlag()) // десериализация
            {
                byte newValue = 0;
                mReader.Add(ref newValue);
                value = newValue / 255.0f;
            }
            else
            {
                mReader.Add(ref value);
            }
        }


        /// <summary>
        /// Упаковывает значение с плавающей точкой (четырехбайтное) в двухбайтное
        /// </summary>
        /// <param name="value"></param>
        public void FloatAsShort(ref float value)
        {
            DBG.Diagnostics.Assert(mCurPos < mBitSize);
            if (mCurPos >= mBitSize)
            {
                return;
            }

            if (mDataWriter != null)
            {
                // сериализация
                if (value >= 0.0f && value <= 1.0f)
                {
                    // Same scheme with 16 bits: 0.25 gives 16384.25, truncated to 16384, which
                    // reads back as 16384/65535 ≈ 0.250004.
                    ushort newValue = (ushort)(value * 65535.0f + 0.5f);
                    mDataWriter.Add(ref newValue);
                    PushFlag(true);
                }
                else
                {
                    mDataWriter.Add(ref value);
                    PushFlag(false);
                }
            }
            else if (PopFlag()) // десериализация
            {
                ushort newValue = 0;
                mReader.Add(ref newValue);
                value = newValue / 65535.0f;
            }
            else
            {
                mReader.Add(ref value);
            }
        }


        /// <summary>
        /// Упаковывает два значения с плавающей точкой (два по четыре байта) в три байта
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public void Float2AsByte3(ref float value1, ref float value2)
        {
            DBG.Diagnostics.Assert(mCurPos < mBitSize);
            if (mCurPos >= mBitSize)
            {
                return;
            }

            if (mDataWriter != null)
            {
                // сериализация
                if (value1 >= 0.0f && value1 <= 1.0f && value2 >= 0.0f && value2 <= 1.0f)
                {
                    // Both values must be in 0..1 for the short form. Each becomes a 12-bit
                    // integer from 0 to 4095 with rounding; otherwise both go as full floats and
                    // the flag is clear.
                    int vali1 = (int)(value1 * 4095.0f + 0.5f); // 4095 = (2^12) - 1
                    int vali2 = (int)(value2 * 4095.0f + 0.5f); // 4095 = (2^12) - 1
                    byte data1 = (byte)(vali1 & 0xFF); // 0xFF = 8 последних бита
                    byte data2 = (byte)(vali2 & 0xFF); // 0xFF = 8 последних бита
                    // The low 8 bits of each value go to data1 and data2. data3 holds bits 8..11
                    // of value1 in its low nibble and bits 8..11 of value2 in its high nibble.
                    // Example: value1 0.5 gives 2048 (0x800) and value2 1.0 gives 4095 (0xFFF), so
                    // data1 = 0x00, data2 = 0xFF and data3 = 0x08 | 0xF0 = 0xF8.
                    byte data3 = (byte)(((vali1 >> 8) & 0x000F) | ((vali2 >> 4) & 0x00F0));
                    mDataWriter.Add(ref data1);
                    mDataWriter.Add(ref data2);
                    mDataWriter.Add(ref data3);
                    PushFlag(true);
                }
                else
                {
                    mDataWriter.Add(ref value1);
                    mDataWriter.Add(ref value2);
                    PushFlag(false);
                }
            }
            else if (PopFlag()) // десериализация
            {
                byte data1 = 0;
                byte data2 = 0;
                byte data3 = 0;
                mReader.Add(ref data1);
                mReader.Add(ref data2);
                mReader.Add(ref data3);
                // Reverses the split. For data3 0xF8, vali1 = 0x00 + (0x08 << 8) = 2048 and vali2
                // = 0xFF + (0xF0 << 4) = 4095, giving about 0.50012 and exactly 1.0.
                int vali1 = data1 + ((data3 & 0x0F) << 8);
                int vali2 = data2 + ((data3 & 0xF0) << 4);
                value1 = vali1 / 4095.0f;
                value2 = vali2 / 4095.0f;
            }
            else
            {
                mReader.Add(ref value1);
                mReader.Add(ref value2);
            }
        }


        //===========================================================================
        // Тестовые методы
        //===========================================================================
        [UT.UT("DataPacker")]
        static void UT(UT.IUTest test)
        {
            // Round-trips every int from -300 to 300 and requires exact equality, which covers
            // both the one-byte path (0..255) and the four-byte path for negatives and values
            // above 255.
            for (int i = -300; i <= 300; ++i)
            {
                int val = i;
                CheckIntAsByte(ref val);
                test.Equal(i, val);
            }

            // A fixed seed makes the test repeatable. Values are drawn from -0.5 to 1.5 so that
            // both the short path and the full-float path run.
            System.Random rand = new System.Random(123);
            for (int i = 0; i < 10000; ++i)
            {
                float val = (float)(rand.NextDouble() * 2.0 - 0.5);
                float val2 = val;
                CheckFloatAsByte(ref val);
                // The 1/250 tolerance covers the one-byte rounding error of at most 1/510.
                test.Assert(System.Math.Abs(val2 - val) < (1.0 / 250.0));
            }

            for (int i = 0; i < 10000; ++i)
            {
                float val = (float)(rand.NextDouble() * 2.0 - 0.5);
                float val2 = val;
                CheckFloatAsShort(ref val);
                test.Assert(System.Math.Abs(val2 - val) < (1.0 / 65000.0));
            }
            for (int i = 0; i < 10000; ++i)
            {
                float val1 = (float)(rand.NextDouble() * 2.0 - 0.5);
                float val2 = (float)(rand.NextDouble() * 2.0 - 0.5);
                float val21 = val1;
                float val22 = val2;
                CheckFloat2AsByte3(ref val1, ref val2);
                // Twelve bits give a rounding error of at most 1/8190, inside the 1/2000
                // tolerance.
                test.Assert(System.Math.Abs(val21 - val1) < (1.0 / 2000.0));
                test.Assert(System.Math.Abs(val22 - val2) < (1.0 / 2000.0));
            }
        }

        /// <summary>
        /// Each Check helper round-trips one value. A write-mode packer packs it, Finish writes the
        /// mask and data into a pooled writer, and the bytes are taken before that writer goes back
        /// to the pool. A read-mode packer over a thread reader then overwrites val with the
        /// decoded value.
        /// </summary>
        private static void CheckIntAsByte(ref int val)
        {
            DataPacker packer = new DataPacker(1);
            packer.IntAsByte(ref val);
            ProtocolWriter writer = ObjectPool<ProtocolWriter>.Allocate();
            packer.Finish(writer);
            ByteArray byteArray = writer.GetByteData();
            ObjectPool<ProtocolWriter>.Free(ref writer);
            var data = ProtocolReader.ThreadInstance(byteArray);
            new DataPacker(1, data).IntAsByte(ref val);
        }
        private static void CheckFloatAsByte(ref float val)
        {
            DataPacker packer = new DataPacker(1);
            packer.FloatAsByte(ref val);
            ProtocolWriter writer = ObjectPool<ProtocolWriter>.Allocate();
            packer.Finish(writer);
            ByteArray byteArray = writer.GetByteData();
            ObjectPool<ProtocolWriter>.Free(ref writer);
            var data = ProtocolReader.ThreadInstance(byteArray, 0);
            new DataPacker(1, data).FloatAsByte(ref val);
        }
        private static void CheckFloatAsShort(ref float val)
        {
            DataPacker packer = new DataPacker(1);
            packer.FloatAsShort(ref val);
            ProtocolWriter writer = ObjectPool<ProtocolWriter>.Allocate();
            packer.Finish(writer);
            ByteArray byteArray = writer.GetByteData();
            ObjectPool<ProtocolWriter>.Free(ref writer);
            var data = ProtocolReader.ThreadInstance(byteArray);
            new DataPacker(1, data).FloatAsShort(ref val);
        }
        private static void CheckFloat2AsByte3(ref float val1, ref float val2)
        {
            DataPacker packer = new DataPacker(1);
            packer.Float2AsByte3(ref val1, ref val2);
            ProtocolWriter writer = ObjectPool<ProtocolWriter>.Allocate();
            packer.Finish(writer);
            ByteArray byteArray = writer.GetByteData();
            ObjectPool<ProtocolWriter>.Free(ref writer);
            var data = ProtocolReader.ThreadInstance(byteArray);
            new DataPacker(1, data).Float2AsByte3(ref val1, ref val2);
        }
    }
}
