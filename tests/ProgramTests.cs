/*
 * Runs Program.Main with chosen arguments and checks both its console output and the state file
 * named by ASRCORE_STATE, whose first line holds the backlight level. The constructor gives each
 * test a fresh temporary state path, Dispose deletes that file afterwards, and Capture swaps
 * Console.Out for a StringWriter so printed text can be compared.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace RenraZo {
    // One class, so that the tests, which share the one native stand-in, never run in parallel.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance means no test sees backlight or GPIO state left behind
        /// by another.
        /// </summary>
        private readonly string StatePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".state");

        public ProgramTests()
        {
            // This is set before any Run, so every library call made through Main reads and writes
            // this test's file.
            Environment.SetEnvironmentVariable("ASRCORE_STATE", StatePath);
        }

        public void Dispose()
        {
            File.Delete(StatePath);
        }

        private static string Capture(Action action)
        {
            TextWriter Out = Console.Out;
            StringWriter Writer = new StringWriter();
            Console.SetOut(Writer);
            // The finally restores the real console even when Main throws, so later output does
            // not go into the discarded StringWriter.
            try { action(); } finally { Console.SetOut(Out); }
            return Writer.ToString();
        }

        private static string Run(params string[] args)
        {
            return Capture(() => Program.Main(args));
        }

        private string Backlight()
        {
            return File.ReadLines(StatePath).First();
        }

        [Fact]
        public void LightUp1AndLightDim1StepTheBacklightOnce()
        {
            Run("LightUp1");
            // Starting from a fresh state file, one step up reads 6 and one step down brings it
            // back to 5.
            Assert.Equal("backlight 6", Backlight());
            Run("LightDim1");
            Assert.Equal("backlight 5", Backlight());
        }

        [Fact]
        public void LightUpAndLightDimSweepToTheEnds()
        {
            Run("LightUp");
            Assert.Equal("backlight 10", Backlight());
            Run("LightDim");
            Assert.Equal("backlight 0", Backlight());
        }

        [Fact]
        public void GetVersionPrintsFourNumbers()
        {
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+\r?\n$", Run("GetVersion"));
        }

        [Fact]
        public void SetSioGpioValueShowsInGetSioGpioGroup()
        {
            Assert.Equal("", Run("SetSioGpioValue", "23", "ESCORE_GPIO_OUTPUT_HIGH"));
            // The numeric 16 passes through Enum.Parse and shows on pin 25 as
            // ESCORE_GPIO_OUTPUT_LOW in the listing for group 2, which covers pins 20 to 27.
            Assert.Equal("", Run("SetSioGpioValue", "25", "16"));
            string[] Expected = {
                "20 ESCORE_GPIO_INPUT_LOW", "21 ESCORE_GPIO_INPUT_LOW", "22 ESCORE_GPIO_INPUT_LOW", "23 ESCORE_GPIO_OUTPUT_HIGH",
                "24 ESCORE_GPIO_INPUT_LOW", "25 ESCORE_GPIO_OUTPUT_LOW", "26 ESCORE_GPIO_INPUT_LOW", "27 ESCORE_GPIO_INPUT_LOW" };
            Assert.Equal(Expected, Run("GetSioGpioGroup", "2").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void FailedCallsShowTheirErrorAsHexAndName()
        {
            Assert.Equal("DisplayError : 0x106" + Environment.NewLine + "ERRLIB_INVALID_ID" + Environment.NewLine, Run("GetSioGpioGroup", "9"));
            Assert.Contains("ERRLIB_INVALID_PARAMETER", Run("SetSioGpioValue", "23", "ESCORE_GPIO_INPUT_HIGH"));
        }

        [Fact]
        public void ErrorCodesPrintOnlyOnFailure()
        {
            CErrorCode ErrorCode = new CErrorCode();
            // 261 is 0x105, so DisplayError prints the code in hex and then its name; a code with
            // no name prints UNKNOWN_ERROR.
            Assert.Equal("DisplayError : 0x105" + Environment.NewLine + "ERRLIB_INVALID_PARAMETER" + Environment.NewLine, Capture(() => ErrorCode.DisplayError(261)));
            Assert.Equal("DisplayError : 0x200" + Environment.NewLine + "UNKNOWN_ERROR" + Environment.NewLine, Capture(() => ErrorCode.DisplayError(0x200)));
            Assert.Equal("", Capture(() => ErrorCode.ShowError(true, 261)));
        }
    }
}
