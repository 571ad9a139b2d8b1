using System;
using Xunit;
using Ixrodex.BolUtils;
using Ixrodex.BolUtils.BolPrinter.Helpers;

namespace BolPrinter.Tests
{
    public class RulesTests
    {
        [Fact]
        public void SeasonCodeReadsItsBase36Parts()
        {
            // "3W7" in base 36 gives 3×1296 + 32×36 + 7 = 5047; "05" gives 5.
            var code = new SeasonCode("3W705B4X");

            Assert.Equal(5047, code.LocationId);
            Assert.Equal(5, code.SeasonId);
            Assert.Equal("GB", code.SeatOrder);
            Assert.Equal("R1", code.FareCode);
            Assert.Equal("X", code.Suffix);
            Assert.Equal("3W705B4X", code.ToString());
        }

        [Fact]
        public void SeasonCodeRefusesBadCodes()
        {
            // Seven characters, one short.
            Assert.Throws<ArgumentException>(() => new SeasonCode("3W705B4"));
            // 'A' = 10 names no seat order, 'Z' = 35 no fare, '*' is no base-36 digit
            Assert.Throws<ArgumentOutOfRangeException>(() => new SeasonCode("3W705A4X"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SeasonCode("3W705BZX"));
            Assert.ThrowsAny<ArgumentException>(() => new SeasonCode("3W*05B4X"));
        }

        [Fact]
        public void GatewayHelperDecodesCentsAndDateTime()
        {
            // Cents divided by 100: 1250 gives 12.5, and "7" gives 0.07.
            Assert.Equal(12.5m, GatewayHelper.DecodeBolGatewayDecimalValue(1250));
            Assert.Equal(0.07m, GatewayHelper.DecodeBolGatewayDecimalValue("7"));
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), GatewayHelper.DecodeBolGatewayDateTimeValue("20260304050607"));
            // A string shorter than year to seconds must throw.
            Assert.ThrowsAny<Exception>(() => GatewayHelper.DecodeBolGatewayDateTimeValue("2026030405"));
        }
    }
}
