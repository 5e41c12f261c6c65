/*
 * Pins down by example the serial, passkey and boot-time rules in Constants, and checks that the
 * random serial and passkey generators produce values those rules accept.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace MoteTestConfig2.Tests {
    public class ConstantsTests {
        [Theory]
        [InlineData("011234567", true)]
        [InlineData("289999999", true)]
        [InlineData("291234567", false)]
        [InlineData("001234567", false)]
        [InlineData("010000000", false)]
        [InlineData("4294967296", false)]
        [InlineData("12ab", false)]
        public void SerialNumberNeedsMoteNumber1To28AndNonZeroPallet(string pSerial, bool pValid) {
            Assert.Equal(pValid, Constants.IsValidSerialNumber(pSerial));
        }

        [Theory]
        [InlineData("123 - 456", true)]
        [InlineData("999999", true)]
        [InlineData("1000000", false)]
        [InlineData("12a456", false)]
        public void PasskeyIsAtMostSixDigitsWithSpacesAndDashesIgnored(string pPasskey, bool pValid) {
            Assert.Equal(pValid, Constants.IsValidPassKey(pPasskey));
        }

        [Theory]
        [InlineData(0, 2000)]
        [InlineData(1000, 500)]
        public void BootTimeIsHalfTheStartingSequenceNumberInMsOrTwoSecondsForZero(int pStartingSequenceNumber, int pBootTimeMs) {
            Assert.Equal(pBootTimeMs, Constants.GetBootTimeMs(pStartingSequenceNumber));
        }

        [Fact]
        public void GeneratedSerialAndPasskeyAreValid() {
            Assert.True(Constants.IsValidSerialNumber(Constants.GetRandomSerialNumber()));
            // With true the passkey is spaced as "123 - 456", the same form TestConfig loads
            // passkeys into; with false it is six bare digits.
            Assert.Matches(new Regex(@"^\d{3} - \d{3}$"), Constants.GetCryptoRandomPasskey(true));
            Assert.Matches(new Regex(@"^\d{6}$"), Constants.GetCryptoRandomPasskey(false));
        }
    }
}
