/*
 * Declares native msvcrt floating-point control entry points and the ControlWord flags they take,
 * and builds scoped traps for invalid floating-point operations. Each trap helper clears the
 * status flags, unmasks the invalid-operation exception and returns an IDisposable. Its Dispose
 * masks the exception again and clears the flags, so a using block limits the trap to its body.
 * The _fp helper goes through _controlfp and the _87 helper through _control87.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MoNo
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FloatingPointControl
    {
        #region float exceptions

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ControlWord _control87(ControlWord newCtrlWord, ControlWord mask);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ControlWord _controlfp(ControlWord newCtrlWord, ControlWord mask);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern ControlWord _control87_2(ControlWord newCtrlWord, ControlWord mask, ControlWord* x86_cw, ControlWord* sse2_cw);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ControlWord _clearfp();

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ControlWord _statusfp();

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void _statusfp2(ControlWord* px86, ControlWord* pSSE2);

        [Serializable]
        [System.FlagsAttribute]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public enum ControlWord
        {
            /// <summary>
            /// Zero-valued members such as RC_NEAR, Precision64, DN_SAVE and IC_PROJECTIVE equal
            /// ZERO, so they are chosen by clearing the bits under their mask rather than by
            /// setting any. MaskExceptions is the union of the five low EM_ bits (0x1F) and
            /// EM_DENORMAL (0x80000).
            /// </summary>
            ZERO = 0x00000000,   /* zero           */
            MaskDenormal = 0x03000000,   /* Denormal control */
            MaskExceptions = 0x0008001F,   /* Interrupt Exception Masks */
            MaskInfinity = 0x00040000,   /* Infinity control */
            MaskRounding = 0x00000300,   /* Rounding control */
            MaskPrecision = 0x00030000,   /* Precision control */
            DN_SAVE = 0x00000000,   /* input denormals kept */
            DN_FLUSH = 0x01000000,   /* input denormals become zero */
            EM_INVALID = 0x00000010,   /* invalid */
            EM_DENORMAL = 0x00080000,   /* denormal */
            EM_ZERODIVIDE = 0x00000008,   /* zero divide */
            EM_OVERFLOW = 0x00000004,   /* overflow */
            EM_UNDERFLOW = 0x00000002,   /* underflow */
            EM_INEXACT = 0x00000001,   /* inexact (precision) */
            IC_AFFINE = 0x00040000,   /* affine */
            IC_PROJECTIVE = 0x00000000,   /* projective */
            RC_CHOP = 0x00000300,   /* chop */
            RoundUp = 0x00000200,   /* up */
            RC_DOWN = 0x00000100,   /* down */
            RC_NEAR = 0x00000000,   /* near */
            Precision24 = 0x00020000,   /* 24 bits */
            Precision53 = 0x00010000,   /* 53 bits */
            Precision64 = 0x00000000    /* 64 bits */
        }

#pragma warning disable 1591
        internal static IDisposable trapArithmeticException_fp()
        {
            // Clears status flags left by earlier operations before the exception is unmasked, so
            // the trap starts from a clean state.
            var _ = _clearfp();
            // The mask limits the change to the EM_INVALID bit, and writing 0 there unmasks it, so
            // invalid operations such as 0/0 raise an exception instead of quietly producing NaN.
            // All other control bits are left as they were.
            _ = _controlfp(ControlWord.ZERO, ControlWord.EM_INVALID);
            return new ResetFpTrapDisposer();
        }

#pragma warning restore 1591

        internal static IDisposable trapArithmeticException_87()
        {
            var _ = _clearfp();
            _ = _control87(ControlWord.ZERO, ControlWord.EM_INVALID);
            return new Reset87TrapDisposer();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ResetFpTrapDisposer : IDisposable
        {
            void IDisposable.Dispose()
            {
                // Writing EM_INVALID under the same mask masks the exception again; then the flags
                // raised inside the scope are cleared.
                var _ = _controlfp(ControlWord.EM_INVALID, ControlWord.EM_INVALID);
                _ = _clearfp();
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class Reset87TrapDisposer : IDisposable
        {
            void IDisposable.Dispose()
            {
                var _ = _control87(ControlWord.EM_INVALID, ControlWord.EM_INVALID);
                _ = _clearfp();
            }
        }
        #endregion
    }
}
