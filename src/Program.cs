/*
 * Parses the first command-line argument, calls the matching AsrockBrightness routine and prints
 * any result or error to the console. The GPIO commands bracket their library call with
 * AsrLibDllInit and AsrLibDllUnInit, read AsrLibDllGetLastError straight after the call, and pass
 * it with the success flag to CErrorCode.ShowError. Unknown commands, and GPIO commands with the
 * wrong argument count, print the usage line.
 */
using System;

namespace RenraZo {
    class Program
    {
        public static unsafe void Main(string[] args)
        {
            CErrorCode ErrorCode = new CErrorCode();
            bool bSuccess;
            // With no arguments the switch sees the empty string, which matches no case and so
            // prints the usage line.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "LightUp":
                    AsrockBrightness.LightUp();
                    break;
                case "LightDim":
                    AsrockBrightness.LightDim();
                    break;
                case "LightUp1":
                    AsrockBrightness.LightUp1();
                    break;
                case "LightDim1":
                    AsrockBrightness.LightDim1();
                    break;
                case "GetVersion":
                    ulong major, minor, release, build;
                    AsrockBrightness.AsrLibDllGetVersion(&major, &minor, &release, &build);
                    Console.WriteLine(major + "." + minor + "." + release + "." + build);
                    break;
                // The when guard sends a call that lacks the port, or has extra arguments, to
                // default instead of reading past args.
                case "GetSioGpioGroup" when args.Length == 2:
                    // PinCount goes in as the size of the eight-entry buffer, and the loop below
                    // uses whatever count the call leaves in it.
                    int PinCount = 8;
                    AsrockBrightness.SSCORE_GPIO_VALUE* Values = stackalloc AsrockBrightness.SSCORE_GPIO_VALUE[PinCount];
                    AsrockBrightness.AsrLibDllInit();
                    bSuccess = AsrockBrightness.AsrLibGetSioGpioGroup(Int32.Parse(args[1]), Values, &PinCount);
                    ErrorCode.ShowError(bSuccess, AsrockBrightness.AsrLibDllGetLastError());
                    // Testing bSuccess keeps a failed call from printing the unfilled buffer.
                    for (int i = 0; bSuccess && i < PinCount; i++)
                    {
                        Console.WriteLine(Values[i].Pin + " " + Values[i].Value);
                    }
                    AsrockBrightness.AsrLibDllUnInit();
                    break;
                case "SetSioGpioValue" when args.Length == 3:
                    // Enum.Parse accepts a member name or a number, so "16" is taken as readily as
                    // a name.
                    AsrockBrightness.ESCORE_GPIO_VALUE Value = (AsrockBrightness.ESCORE_GPIO_VALUE)Enum.Parse(typeof(AsrockBrightness.ESCORE_GPIO_VALUE), args[2]);
                    AsrockBrightness.AsrLibDllInit();
                    bSuccess = AsrockBrightness.AsrLibSetSioGpioValue(Int32.Parse(args[1]), (Int32)Value);
                    ErrorCode.ShowError(bSuccess, AsrockBrightness.AsrLibDllGetLastError());
                    AsrockBrightness.AsrLibDllUnInit();
                    break;
                default:
                    Console.WriteLine("Usage: RenraZo.exe LightUp | LightDim | LightUp1 | LightDim1 | GetVersion | GetSioGpioGroup PORT | SetSioGpioValue PORTPIN VALUE");
                    break;
            }
        }
    }
}
