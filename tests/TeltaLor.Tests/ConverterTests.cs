/*
 * Calls two value converters directly, with no UI, to check the case chosen from the parameter and
 * how nullable doubles are rounded.
 */
using System.Globalization;
using TeltaLor.Converters;
using Xunit;

namespace TeltaLor.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// "lower" gives lower case and "Upper" gives upper case; a null parameter leaves the text
        /// as it is.
        /// </summary>
        [Theory]
        [InlineData("lower", "mixed case")]
        [InlineData("Upper", "MIXED CASE")]
        [InlineData(null, "Mixed Case")]
        public void StringCaseConverterTakesTheParametersFirstLetter(string parameter, string expected)
        {
            var converted = new StringCaseConverter().Convert("Mixed Case", typeof(string), parameter, CultureInfo.InvariantCulture);

            Assert.Equal(expected, converted);
        }

        [Fact]
        public void NullableDoubleToIntConverterRoundsToEvenAndTurnsOtherValuesToZero()
        {
            var converter = new NullableDoubleToIntConverter();

            // Halves round to the even integer, so 2.5 gives 2 and 3.5 gives 4. A string input,
            // even one that holds a number, gives 0.
            Assert.Equal(2, converter.Convert(2.5, typeof(int), null, CultureInfo.InvariantCulture));
            Assert.Equal(4, converter.Convert(3.5, typeof(int), null, CultureInfo.InvariantCulture));
            Assert.Equal(0, converter.Convert("3", typeof(int), null, CultureInfo.InvariantCulture));
        }
    }
}
