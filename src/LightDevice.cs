/*
 * Wraps a native AsrCore.dll backlight API behind static methods that raise or lower screen
 * brightness, plus a helper that prints library error codes to the console. Each brightness method
 * runs its own init, command and uninit sequence against the native library, so callers need no
 * setup or teardown of their own. The single-step variants send one command, and the others repeat
 * it 70 times within one init/uninit pair. CErrorCode turns a numeric library error into a
 * readable name when a call reports failure.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Runtime.InteropServices;

namespace RenraZo {
    class AsrockBrightness
    {

        /// <summary>
        /// Values are bit flags, so a pin state can be tested with a mask; ESCORE_GPIO_INPUT is 12,
        /// which is INPUT_LOW (4) combined with INPUT_HIGH (8).
        /// </summary>
        public enum ESCORE_GPIO_VALUE
        {
            ESCORE_GPIO_NOT_GPIO = 1,
            ESCORE_GPIO_DISABLED = 2,
            ESCORE_GPIO_INPUT_LOW = 4,
            ESCORE_GPIO_INPUT_HIGH = 8,
            ESCORE_GPIO_INPUT = 12,
            ESCORE_GPIO_OUTPUT_LOW = 16,
            ESCORE_GPIO_OUTPUT_HIGH = 32
        };
        /// <summary>
        /// Element type of the array that AsrLibGetSioGpioGroup fills through its pointer argument,
        /// so its field order and types define the layout the native side sees.
        /// </summary>
        public struct SSCORE_GPIO_VALUE
        {
            public int Pin;
            public ESCORE_GPIO_VALUE Value;
        };
        /// <summary>
        /// Passed straight to AsrLibSetLcdBacklight, where UP is 0 and DOWN is implicitly 1.
        /// </summary>
        public enum ESCORE_LCDBR_CONTROL_TYPE
        {
            ESCORE_LCDBRCTL_UP = 0,
            ESCORE_LCDBRCTL_DOWN
        };

        private bool bSuccess;

        /// <summary>
        /// The pointer parameters make these declarations unsafe, so the project must be compiled
        /// with unsafe code allowed.
        /// </summary>
        [DllImport("AsrCore.dll", EntryPoint = "AsrLibDllGetVersion")]
        public static extern unsafe void AsrLibDllGetVersion(ulong* major, ulong* minor, ulong* release, ulong* build);
        [DllImport("AsrCore.dll", EntryPoint = "AsrLibDllInit")]
        public static extern Boolean AsrLibDllInit();
        [DllImport("AsrCore.dll", EntryPoint = "AsrLibDllUnInit")]
        public static extern Boolean AsrLibDllUnInit();
        [DllImport("AsrCore.dll", EntryPoint = "AsrLibDllGetLastError")]
        public static extern Int32 AsrLibDllGetLastError();

        [DllImport("AsrCore.dll", EntryPoint = "AsrLibGetSioGpioGroup")]
        public static extern unsafe Boolean AsrLibGetSioGpioGroup(Int32 Port, SSCORE_GPIO_VALUE* Values, int* PinCount);
        [DllImport("AsrCore.dll", EntryPoint = "AsrLibSetSioGpioValue")]
        public static extern Boolean AsrLibSetSioGpioValue(Int32 PortPin, Int32 value);

        [DllImport("AsrCore.dll", EntryPoint = "AsrLibSetLcdBacklight")]
        public static extern Boolean AsrLibSetLcdBacklight(ESCORE_LCDBR_CONTROL_TYPE Cmd);

        /// <summary>
        /// Moves the backlight by a single step, wrapping the command in its own
        /// AsrLibDllInit/AsrLibDllUnInit pair so it can be called at any time without prior setup.
        /// </summary>
        public static void LightUp1() {
            CErrorCode ErrorCode = new CErrorCode();
            AsrLibDllInit();
            AsrLibSetLcdBacklight(ESCORE_LCDBR_CONTROL_TYPE.ESCORE_LCDBRCTL_UP);
            AsrLibDllUnInit();
        }

        public static void LightDim1() {
            CErrorCode ErrorCode = new CErrorCode();
            AsrLibDllInit();
            AsrLibSetLcdBacklight(ESCORE_LCDBR_CONTROL_TYPE.ESCORE_LCDBRCTL_DOWN);
            AsrLibDllUnInit();
        }

        /// <summary>
        /// Sends 70 UP steps inside one init/uninit pair, so the library is initialised once for
        /// the whole burst instead of once per step.
        /// </summary>
        public static void LightUp() {
            CErrorCode ErrorCode = new CErrorCode();
            AsrLibDllInit();
            for(int i = 0; i < 70; i++)
            {
                AsrLibSetLcdBacklight(ESCORE_LCDBR_CONTROL_TYPE.ESCORE_LCDBRCTL_UP);
            }
            AsrLibDllUnInit();
        }

        /// <summary>
        /// Mirror of LightUp using DOWN steps; it likewise initialises once and uninitialises only
        /// after all 70 commands have been sent.
        /// </summary>
        public static void LightDim() {
            CErrorCode ErrorCode = new CErrorCode();
            AsrLibDllInit();
            for (int i = 0; i < 70; i++)
            {
                AsrLibSetLcdBacklight(ESCORE_LCDBR_CONTROL_TYPE.ESCORE_LCDBRCTL_DOWN);
            }
            AsrLibDllUnInit();
        }


    }

    // ---- Helper class to convert asrock errors to proper output
    class CErrorCode
    {
        /// <summary>
        /// Numeric codes the native library reports; apart from success, they run consecutively
        /// from 0x100 to 0x10A.
        /// </summary>
        private enum EASRLIB_ERRCODE
        {
            ERRLIB_SUCCESS = 0,
            ERRLIB_DLL_NOT_INIT = 0x100,
            ERRLIB_PLATFORM_UNSUPPORT = 0x101,
            ERRLIB_API_UNSUPPORT = 0x102,
            ERRLIB_API_CURRENT_UNSUPPORT = 0x103,
            ERRLIB_LIB_INIT_FAIL = 0x104,
            ERRLIB_INVALID_PARAMETER = 0x105,
            ERRLIB_INVALID_ID = 0x106,
            ERRLIB_OUTBUF_RETURN_SIZE_INCORRECT = 0x107,
            ERRLIB_ARRAY_LENGTH_INSUFFICIENT = 0x108,
            ERRLIB_THREAD_LOCKED = 0x109,
            ERRLIB_LIB_INVALID_VERSION = 0x10A
        };

        /// <summary>
        /// Prints the raw code in hex and then its name; for example, 261 prints "DisplayError :
        /// 0x105" followed by "ERRLIB_INVALID_PARAMETER", and any value outside the enum prints
        /// "UNKNOWN_ERROR".
        /// </summary>
        public void DisplayError(int ErrorCode)
        {
            Console.WriteLine("DisplayError : 0x" + ErrorCode.ToString("X"));
            switch (ErrorCode)
            {
                case (int)EASRLIB_ERRCODE.ERRLIB_SUCCESS:
                    Console.WriteLine("ERRLIB_SUCCESS");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_DLL_NOT_INIT:
                    Console.WriteLine("ERRLIB_DLL_NOT_INIT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_PLATFORM_UNSUPPORT:
                    Console.WriteLine("ERRLIB_PLATFORM_UNSUPPORT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_API_UNSUPPORT:
                    Console.WriteLine("ERRLIB_API_UNSUPPORT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_API_CURRENT_UNSUPPORT:
                    Console.WriteLine("ERRLIB_API_CURRENT_UNSUPPORT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_LIB_INIT_FAIL:
                    Console.WriteLine("ERRLIB_LIB_INIT_FAIL");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_INVALID_PARAMETER:
                    Console.WriteLine("ERRLIB_INVALID_PARAMETER");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_INVALID_ID:
                    Console.WriteLine("ERRLIB_INVALID_ID");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_OUTBUF_RETURN_SIZE_INCORRECT:
                    Console.WriteLine("ERRLIB_OUTBUF_RETURN_SIZE_INCORRECT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_ARRAY_LENGTH_INSUFFICIENT:
                    Console.WriteLine("ERRLIB_ARRAY_LENGTH_INSUFFICIENT");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_THREAD_LOCKED:
                    Console.WriteLine("ERRLIB_THREAD_LOCKED");
                    break;
                case (int)EASRLIB_ERRCODE.ERRLIB_LIB_INVALID_VERSION:
                    Console.WriteLine("ERRLIB_LIB_INVALID_VERSION");
                    break;
                default:
                    Console.WriteLine("UNKNOWN_ERROR");
                    break;
            }
        }

        /// <summary>
        /// Prints only when the call failed, so a success result with any error code produces no
        /// output.
        /// </summary>
        public void ShowError(bool bSuccess, int LastErrorCode)
        {
            if (!bSuccess)
            {
                DisplayError(LastErrorCode);
            }
        }
    };

}
