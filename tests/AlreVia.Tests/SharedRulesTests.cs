using AlreVia;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// Rules that jobs rest on: the member list and invite codes pass through Security, the
    /// "ココ通知" circle and route distances through GeoMath.GetDistance, and the patrol's city
    /// through GeoMath.PointInPolygon.
    /// </summary>
    public class SharedRulesTests
    {
        [Theory]
        [InlineData("[{\"id\":\"12\",\"nick_name\":\"たろう\",\"avatar\":3,\"latitude\":35.68,\"longitude\":139.76}]")]
        public void Security_gives_back_what_it_encrypted(string text)
        {
            string cipher = Security.EnCrypt(text);

            Assert.NotEqual(text, cipher);
            Assert.Equal(text, Security.Decrypt(cipher));
        }

        [Fact]
        public void Security_encrypts_the_same_text_differently_each_time()
        {
            Assert.NotEqual(Security.EnCrypt("12"), Security.EnCrypt("12"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("12,1735689600")]
        [InlineData("00112233445566778899aabbccddeeff00112233445566778899aabbccddeeff00112233445566778899aabbccddeeff")]
        public void Security_refuses_a_text_it_did_not_make(string text)
        {
            Assert.True(string.IsNullOrEmpty(Security.Decrypt(text)));
        }

        [Fact]
        public void Security_refuses_an_altered_cipher()
        {
            string cipher = Security.EnCrypt("12,1735689600");
            char last = cipher[cipher.Length - 1];
            string altered = cipher.Substring(0, cipher.Length - 1) + (last == '0' ? '1' : '0');

            Assert.True(string.IsNullOrEmpty(Security.Decrypt(altered)));
        }

        [Fact]
        public void GetDistance_gives_metres_for_unit_0_and_kilometres_for_unit_1()
        {
            // One degree along a meridian is about 111.2 km.
            Assert.InRange(GeoMath.GetDistance(35, 139, 36, 139, 0), 111000f, 111400f);
            Assert.InRange(GeoMath.GetDistance(35, 139, 36, 139, 1), 111.0f, 111.4f);

            // Tokyo Station to Osaka Station, about 403 km in a straight line.
            Assert.InRange(GeoMath.GetDistance(35.681236, 139.767125, 34.702485, 135.495951, 1), 400f, 406f);

            Assert.Equal(0f, GeoMath.GetDistance(35.68, 139.76, 35.68, 139.76, 0));
        }

        [Fact]
        public void PointInPolygon_tells_inside_from_outside()
        {
            // An L-shaped area: the notch at the top right is outside.
            var polygon = new[]
            {
                new Position(35.60, 139.60),
                new Position(35.60, 139.80),
                new Position(35.70, 139.80),
                new Position(35.70, 139.70),
                new Position(35.80, 139.70),
                new Position(35.80, 139.60),
            };

            Assert.True(GeoMath.PointInPolygon(polygon, new Position(35.65, 139.75)));
            Assert.True(GeoMath.PointInPolygon(polygon, new Position(35.75, 139.65)));
            Assert.False(GeoMath.PointInPolygon(polygon, new Position(35.75, 139.75)));
            Assert.False(GeoMath.PointInPolygon(polygon, new Position(35.65, 139.90)));
            Assert.False(GeoMath.PointInPolygon(polygon, new Position(35.50, 139.65)));
        }
    }
}
