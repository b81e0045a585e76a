/*
 * Declares the P/Invoke entry points of the native MelviRia.dll that the program uses for the
 * device connection, signal output, sampling, stored settings and firmware images. Except for the
 * STATE_ constants, every member is static extern, and the class keeps no state of its own, so any
 * state lives inside the DLL. Most entries use Cdecl, but ClosePPG and TriggerDeviceChanged use
 * the platform default. Bool returns are marshalled as single bytes. FirmwareUpdate treats a
 * negative LoadBinFile result as a failure code and fills the image version through its two ref
 * arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace MelviRia
{
    class PPG_SDK
    {
        /// <summary>
        /// Consecutive int codes 1 through 5; nothing in this class reads them.
        /// </summary>
        public const int STATE_WRITE_WORD = 1;
        public const int STATE_READ_WORD = 2;
        public const int STATE_UPDATE = 3;
        public const int STATE_WAIT_RECONN = 4;
        public const int STATE_BURN_END = 5;

        #region 對外功能

        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SpecifyCOMPort(int portNum);
        /// <summary>
        /// The callback is a raw function pointer, so the caller converts its delegate, for example
        /// with Marshal.GetFunctionPointerForDelegate, and must keep that delegate referenced for
        /// as long as the DLL may call it, or the garbage collector can reclaim it. The same rule
        /// applies to every IntPtr callback parameter below.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool InitPPG(IntPtr connCB);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StartPPG();
        /// <summary>
        /// With no CallingConvention set, this and TriggerDeviceChanged use the platform default,
        /// which is StdCall on 32-bit Windows, so the DLL must export them that way.
        /// </summary>
        [DllImport("MelviRia.dll")]
        public static extern void ClosePPG();
        [DllImport("MelviRia.dll")]
        public static extern void TriggerDeviceChanged();
        /// <summary>
        /// CharSet has no effect here because the function takes no string.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int GetProdType();
        /// <summary>
        /// The marshaller neither copies nor frees the memory behind a returned IntPtr; reading it
        /// and deciding its lifetime are left to the caller, as with GetHWInfo, GetFWVersion,
        /// GetHWVersion, GetLicenseKey and GetUSBPort.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetTypeStr();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetHWInfo();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFWVersion();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetHWVersion();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetLicenseKey();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WriteLicenseKey(ref Byte[] key,int len,int offset);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsConnected();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsWiderPDRange();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetUSBPort();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterTimeAmpCB(IntPtr cb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterPacingTimeAmpCB(IntPtr cb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendReset();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendLightOff();
        /// <summary>
        /// The return is marshalled as one byte, but the SyncPD argument has no MarshalAs and goes
        /// as a four-byte Win32 BOOL; the same holds for every other bool parameter here.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendCommand(int DCLevel, float PI, int HR, bool SyncPD);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendLedOff();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendAuto(int DC, float AC, int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendAD5246(int AD);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool SendManual(OutputFunction wave, int noiseHz, int DC, int AC, int BPM, bool SyncPD);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetManualNoiseAmp(double amp);
        /// <summary>
        /// The path is passed as UTF-16. Sample rate, max, min and stop time come back through ref,
        /// so the caller passes variables. The int result is returned unchanged.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int LoadFile(String file, ref int sampleRate,
            ref double max, ref double min, ref double stopTime);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetLoadArray();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool PlayLoadData(int playDC, float PI, IntPtr stopCB);
        /// <summary>
        /// Same outputs as LoadFile, except that the sample rate comes back as a double.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int LoadDynamic(String file, ref double sampleRate, 
            ref double max, ref double min, ref double stopTime);
        /// <summary>
        /// Same outputs as LoadFile, but no file name is passed.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int LoadCalibrate(ref int sampleRate, 
            ref double max, ref double min, ref double stopTime);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int LoadDatabase(int rawValueNum, ref double[] pRawDataArray,
            int sampleRate, ref double max, ref double min, ref double stopTime);
        /// <summary>
        /// The element count comes back through num next to the returned pointer, and the caller
        /// copies that many elements out of native memory.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetDynamicArray(ref int num);
        /// <summary>
        /// Takes two callback pointers, a stop callback and a play callback; each follows the
        /// lifetime rule noted at InitPPG.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool PlayDynamic(double F, double Offset, IntPtr stopCB, IntPtr playCB, bool SyncPD);

        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool PlayStatic(int playDC, float PI, IntPtr stopCB, IntPtr playCB, bool SyncPD);
        /// <summary>
        /// stopTime is passed in and written back through ref.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ResampleDynamic(double newSampleRate, ref double stopTime);
        /// <summary>
        /// The three modes share one shape: Get fills level, PI and HR through ref, and the
        /// matching Set passes the same three values by value.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetModeA(ref int DCLevel, ref float PI, ref int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetModeB(ref int DCLevel, ref float PI, ref int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetModeC(ref int DCLevel, ref float PI, ref int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetModeA(int DCLevel, float PI, int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetModeB(int DCLevel, float PI, int HR);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetModeC(int DCLevel, float PI, int HR);
        /// <summary>
        /// DC and AC are read separately but set together through SetManualDC_AC.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetManualDC();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetManualAC();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetManualDC_AC(int DC, int AC);
        /// <summary>
        /// The same four values as SetFlashInfo, read through ref here and written by value there.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFlashInfo(ref int SerialNo, ref int AD5246,
            ref int DC_CalMAX, ref int DC_CalMIN);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFlashInfo(int SerialNo, int AD5246,
            int DC_CalMAX, int DC_CalMIN);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetSampleChannel(int Channel);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetSampleSetting(int Type, bool AD_Enable, bool HighResolution);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterSamplingCB(IntPtr cb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern OutputFunction GetOutputFunc();
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopOutputFunc();
        //////////////////////////FW update
        [DllImport("MelviRia.dll",  CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Int32 LoadBinFile(String file, ref Int32 mainVer, ref Int32 subVer);
        /// <summary>
        /// Takes only a callback pointer and returns the raw Int32 result.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 BurnBinFile(IntPtr cb);
        /// <summary>
        /// Raw counterparts of the mode accessors: each mode is two Int32 values, read through ref
        /// and written by value.
        /// </summary>
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawModeA(ref Int32 va, ref Int32 vb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRawModeA(Int32 va, Int32 vb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawModeB(ref Int32 va, ref Int32 vb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRawModeB(Int32 va, Int32 vb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRawModeC(ref Int32 va, ref Int32 vb);
        [DllImport("MelviRia.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetRawModeC(Int32 va, Int32 vb);
        #endregion
    }
}
