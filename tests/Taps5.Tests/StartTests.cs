/*
 * Smoke checks on the started site: public pages render, and a signed-out back-office request is
 * sent to sign-in.
 */
using System.Net;
using Xunit;

namespace Taps5.Tests
{
    public class StartTests
    {
        [Fact]
        public void PagesRender()
        {
            var site = new Site();
            Assert.Contains("<h2>Motor Eclaim</h2>", site.GetText("/MotorEclaim/MotorEclaim"));
            Assert.Contains("Your application description page.", site.GetText("/FrontTaps/Home/About"));
        }

        [Fact]
        public void PortalSendsSignedOutUserToSignIn()
        {
            var answer = new Site().Get("/TapsAdmin/Performance/Index");
            // Site does not follow redirects, so the 302 itself is seen.
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            Assert.Contains("/Account/Login", answer.Headers.Location.ToString());
        }
    }
}
