/*
 * Scrambles 32-byte blocks by moving each of their 256 bits to a new position, using a permutation
 * built from eight 32-bit seed words. The base constructor shuffles the permutation with Next and
 * then draws a 32-byte XOR mask. EnCoder applies the permutation and then the mask, and DeCoder
 * removes the mask and then inverts the permutation. The Fast variant uses no mask. The Hard
 * variant reshuffles on every call, so a decoder built from the same eight values must receive
 * blocks in the order the encoder produced them.
 */
using System;

namespace WindowsFormsApp1
{
    public class BaseOmorencoder
    {
        /// <summary>
        /// Generator state, advanced by every Next call, so the permutation and mask depend both on
        /// the seeds and on how many values have been drawn.
        /// </summary>
        protected UInt32[] Seed { get; set; }
        /// <summary>
        /// RandomBits[i] is the output bit position for input bit i. It holds each of 0..255
        /// exactly once, because it starts as the identity and is changed only by swaps.
        /// </summary>
        protected Byte[] RandomBits { get; set; }
        protected Byte[] Mask { get; set; }

        public BaseOmorencoder(UInt32 id1, UInt32 id2,
                               UInt32 id3, UInt32 id4,
                               UInt32 id5, UInt32 id6,
                               UInt32 id7, UInt32 id8)
        {
            Seed = new UInt32[8];
            Seed[0] = id1;
            Seed[1] = id2;
            Seed[2] = id3;
            Seed[3] = id4;
            Seed[4] = id5;
            Seed[5] = id6;
            Seed[6] = id7;
            Seed[7] = id8;
            RandomBits = new byte[256];
            Mask = new byte[32];
            for (int i = 0; i < 256; ++i)
                RandomBits[i] = (byte)i;
            // Top-down Fisher–Yates shuffle: k falls in 0..i and fits a byte because i+1 is at
            // most 256. The whole pass repeats, continuing from the previous order, while more
            // than 40 positions are still fixed.
            do
            {
                for (int i = 255; i > 0; --i)
                {
                    byte k = (byte)(Next() % (i + 1));
                    byte a = RandomBits[i];
                    RandomBits[i] = RandomBits[k];
                    RandomBits[k] = a;
                }
            } while (IsNormalRandom());
            // The mask is drawn after the shuffle, so its bytes depend on how many shuffle passes
            // ran.
            for (int i = 0; i < 32; ++i)
                Mask[i] = (byte)Next();
        }

        public virtual byte[] EnCoder(byte[] bt)
        {
            byte[] byteEncrypt = new byte[32];
            byte[] btCopy = new byte[32];
            // Inputs shorter than 32 bytes are padded with zeros, and longer ones make CopyTo
            // throw.
            bt.CopyTo(btCopy, 0);
            // Example: if RandomBits[10] is 200, then bit 2 of input byte 1 (10 = 1*8+2) sets bit
            // 0 of output byte 25 (200 = 25*8+0).
            for (int i = 0; i < 256; ++i)
                if (((btCopy[i >> 3] >> i % 8) & 1) != 0)
                    byteEncrypt[RandomBits[i] >> 3] |= (byte)(1 << (RandomBits[i] % 8));
            for (int i = 0; i < 32; ++i)
                byteEncrypt[i] ^= Mask[i];
            return byteEncrypt;
        }

        public virtual byte[] DeCoder(byte[] b)
        {
            byte[] byteDecrypt = new byte[b.Length];
            // The mask is XORed into the caller's array itself. The input must be at least 32
            // bytes long, and any output bytes beyond 32 stay zero.
            for (int i = 0; i < 32; ++i)
                b[i] ^= Mask[i];
            for (int i = 0; i < 256; ++i)
                if (((b[RandomBits[i] >> 3] >> RandomBits[i] % 8) & 1) != 0)
                    byteDecrypt[i >> 3] |= (byte)(1 << (i % 8));
            return byteDecrypt;
        }

        protected UInt32 Next()
        {
            const UInt32 a = 1103515245;
            const UInt32 b = 12345;
            const UInt32 c = 2147483647;
            // Each word is rebuilt from its neighbour and itself with wrapping unsigned
            // arithmetic. The last line reads the already updated Seed[0], and only Seed[7] is
            // returned.
            Seed[0] = Nxor32((a * Seed[1]) + b, (a * Seed[0]) + c);
            Seed[1] = Nxor32((a * Seed[2]) + b, (a * Seed[1]) + c);
            Seed[2] = Nxor32((a * Seed[3]) + b, (a * Seed[2]) + c);
            Seed[3] = Nxor32((a * Seed[4]) + b, (a * Seed[3]) + c);
            Seed[4] = Nxor32((a * Seed[5]) + b, (a * Seed[4]) + c);
            Seed[5] = Nxor32((a * Seed[6]) + b, (a * Seed[5]) + c);
            Seed[6] = Nxor32((a * Seed[7]) + b, (a * Seed[6]) + c);
            Seed[7] = Nxor32((a * Seed[0]) + b, (a * Seed[7]) + c);
            return Seed[7];
        }
        protected UInt32 Nxor32(UInt32 a, UInt32 b)
        {
            return ~(a ^ b);
        }
        protected bool IsNormalRandom()
        {
            // Counts fixed points of the permutation; a result of true, meaning more than 40 of
            // 256, triggers another shuffle pass.
            int cnt = 0;
            for (int i = 0; i < 256; ++i)
                if (RandomBits[i] == i)
                    ++cnt;
            return cnt > 40;
        }
    }

    public class FastOmorencoder : BaseOmorencoder
    {
        public FastOmorencoder(UInt32 id1, UInt32 id2,
                               UInt32 id3, UInt32 id4,
                               UInt32 id5, UInt32 id6,
                               UInt32 id7, UInt32 id8)
        : base(id1, id2, id3, id4,
            id5, id6, id7, id8)
        { }

        /// <summary>
        /// Same bit permutation as the base class but with no mask step, so DeCoder here leaves its
        /// input array unchanged.
        /// </summary>
        public override byte[] EnCoder(byte[] bt)
        {
            byte[] byteEncrypt = new byte[32];
            byte[] btCopy = new byte[32];
            bt.CopyTo(btCopy, 0);
            for (int i = 0; i < 256; ++i)
                if (((btCopy[i >> 3] >> i % 8) & 1) != 0)
                    byteEncrypt[RandomBits[i] >> 3] |= (byte)(1 << (RandomBits[i] % 8));
            return byteEncrypt;
        }

        public override byte[] DeCoder(byte[] b)
        {
            byte[] byteDecrypt = new byte[b.Length];
            for (int i = 0; i < 256; ++i)
                if (((b[RandomBits[i] >> 3] >> RandomBits[i] % 8) & 1) != 0)
                    byteDecrypt[i >> 3] |= (byte)(1 << (i % 8));
            return byteDecrypt;
        }
    }

    public class HardOmorencoder : BaseOmorencoder
    {
        public HardOmorencoder(UInt32 id1, UInt32 id2,
                               UInt32 id3, UInt32 id4,
                               UInt32 id5, UInt32 id6,
                               UInt32 id7, UInt32 id8)
        : base(id1, id2, id3, id4,
               id5, id6, id7, id8)
        { }

        public override byte[] EnCoder(byte[] bt)
        {
            byte[] byteEncrypt = new byte[32];
            byte[] btCopy = new byte[32];
            bt.CopyTo(btCopy, 0);
            /*ПЕРЕШУФЛИРОВАНИЕ*/
            do
            {
                // Reshuffles the current permutation before each block and advances the seeds.
                // DeCoder repeats the same steps, so the nth DeCoder call on an instance with
                // matching seeds inverts the nth EnCoder call.
                for (int i = 255; i > 0; --i)
                {
                    byte k = (byte)(Next() % (i + 1));
                    byte a = RandomBits[i];
                    RandomBits[i] = RandomBits[k];
                    RandomBits[k] = a;
                }
            } while (IsNormalRandom());
            for (int i = 0; i < 256; ++i)
                if (((btCopy[i >> 3] >> i % 8) & 1) != 0)
                    byteEncrypt[RandomBits[i] >> 3] |= (byte)(1 << (RandomBits[i] % 8));
            return byteEncrypt;
        }

        public override byte[] DeCoder(byte[] b)
        {
            // Because the permutation changes on every call, decoding the same block twice on one
            // instance gives different results.
            byte[] byteDecrypt = new byte[b.Length];
            /*ПЕРЕШУФЛИРОВАНИЕ*/
            do
            {
                for (int i = 255; i > 0; --i)
                {
                    byte k = (byte)(Next() % (i + 1));
                    byte a = RandomBits[i];
                    RandomBits[i] = RandomBits[k];
                    RandomBits[k] = a;
                }
            } while (IsNormalRandom());
            for (int i = 0; i < 256; ++i)
                if (((b[RandomBits[i] >> 3] >> RandomBits[i] % 8) & 1) != 0)
                    byteDecrypt[i >> 3] |= (byte)(1 << (i % 8));
            return byteDecrypt;
        }
    }

    public struct FileInfoDec {
        public Int64 size;
        public string path;
        public string spath;
        public string format;
    }
}
