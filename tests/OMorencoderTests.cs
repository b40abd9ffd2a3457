/*
 * Tests three encoder kinds on 32-byte blocks. Decoding with an instance built from the same eight
 * integers must restore the input, and one differing integer must not. FastOmorencoder output must
 * keep the set-bit count, and repeated HardOmorencoder encodes of one block must differ yet decode
 * in order. Shorter input must come back zero-padded to 32 bytes, and 33 bytes must throw.
 */
using System;
using System.Linq;
using WindowsFormsApp1;
using Xunit;

namespace WindowsFormsApp1.Tests
{
    public class OMorencoderTests
    {
        private static byte[] Block()
        {
            // Byte i holds (i*37+11) truncated, so i=7 gives 270, stored as 14; a fresh array per
            // call keeps expected values independent of earlier calls.
            byte[] bt = new byte[32];
            for (int i = 0; i < 32; ++i)
                bt[i] = (byte)(i * 37 + 11);
            return bt;
        }

        private static int SetBits(byte[] b)
        {
            // Sums the '1' digits of each byte's binary form, for example 14 is "1110" and counts
            // 3.
            return b.Sum(x => Convert.ToString(x, 2).Count(c => c == '1'));
        }

        [Fact]
        public void BaseOmorencoderRoundTripsOnlyWithTheSameIds()
        {
            var encoder = new BaseOmorencoder(11, 22, 33, 44, 55, 66, 77, 88);
            var decoder = new BaseOmorencoder(11, 22, 33, 44, 55, 66, 77, 88);
            var stranger = new BaseOmorencoder(11, 22, 33, 44, 55, 66, 77, 89);
            byte[] encoded = encoder.EnCoder(Block());
            Assert.Equal(32, encoded.Length);
            Assert.NotEqual(Block(), encoded);
            // The clone leaves encoded as it was for the decode on the next line.
            Assert.NotEqual(Block(), stranger.DeCoder((byte[])encoded.Clone()));
            Assert.Equal(Block(), decoder.DeCoder(encoded));
        }

        [Fact]
        public void FastOmorencoderRoundTripsAndOnlyMovesBits()
        {
            var encoder = new FastOmorencoder(1, 2, 3, 4, 5, 6, 7, 8);
            var decoder = new FastOmorencoder(1, 2, 3, 4, 5, 6, 7, 8);
            byte[] encoded = encoder.EnCoder(Block());
            Assert.NotEqual(Block(), encoded);
            Assert.Equal(SetBits(Block()), SetBits(encoded));
            Assert.Equal(Block(), decoder.DeCoder(encoded));
        }

        [Fact]
        public void HardOmorencoderDecoderFollowsEncoderBlockByBlock()
        {
            var encoder = new HardOmorencoder(8, 7, 6, 5, 4, 3, 2, 1);
            var decoder = new HardOmorencoder(8, 7, 6, 5, 4, 3, 2, 1);
            byte[][] encoded = { encoder.EnCoder(Block()), encoder.EnCoder(Block()), encoder.EnCoder(Block()) };
            // Base64 strings are compared because Distinct on byte arrays compares references, not
            // contents.
            Assert.Equal(3, encoded.Select(Convert.ToBase64String).Distinct().Count());
            // Decodes in the same order the blocks were encoded.
            foreach (byte[] b in encoded)
                Assert.Equal(Block(), decoder.DeCoder(b));
        }

        [Fact]
        public void ShortBlocksArePaddedAndLongBlocksRefused()
        {
            Func<BaseOmorencoder>[] kinds =
            {
                () => new BaseOmorencoder(1, 2, 3, 4, 5, 6, 7, 8),
                () => new FastOmorencoder(1, 2, 3, 4, 5, 6, 7, 8),
                () => new HardOmorencoder(1, 2, 3, 4, 5, 6, 7, 8),
            };
            byte[] shortBlock = { 1, 2, 3, 4, 5 };
            // Expected result is the five bytes followed by 27 zeros.
            byte[] padded = new byte[32];
            shortBlock.CopyTo(padded, 0);
            foreach (var kind in kinds)
            {
                // Separate kind() calls give independent encoder and decoder instances.
                Assert.Equal(padded, kind().DeCoder(kind().EnCoder(shortBlock)));
                Assert.Throws<ArgumentException>(() => kind().EnCoder(new byte[33]));
            }
        }
    }
}
