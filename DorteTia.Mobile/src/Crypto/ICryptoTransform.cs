/*
 * Internal block-transform contract: TransformBlock writes into a caller-supplied buffer and
 * returns an int, while TransformFinalBlock returns its output as an array.
 */
using System;

namespace DorteTia.Mobile.Crypto
{

    internal interface ICryptoTransform : IDisposable
    {
        bool CanReuseTransform { get; }
        bool CanTransformMultipleBlocks { get; }
        int InputBlockSize { get; }
        int OutputBlockSize { get; }

        int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);
    }
}
