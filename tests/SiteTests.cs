/*
 * Checks the captcha page, which returns GIF bytes and puts a six-character lowercase alphanumeric
 * code into the session. Also checks the expiry notice, and holds the Expired and LoginAlert texts
 * that the other fixtures compare against.
 */
using System;
using NUnit.Framework;

[TestFixture]
public class SiteTests
{
    public const string Expired = "为防止黑客攻击和增加新的功能，请升级您的网站！";
    public const string LoginAlert = "<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>";

    [Test]
    public void CaptchaIsAGifWhoseCodeIsInTheSession()
    {
        Site.Host.NewSession();
        Answer a = Site.Get("CheckCode.aspx");
        Assert.AreEqual("image/gif", a.ContentType);
        Assert.AreEqual("GIF8", System.Text.Encoding.ASCII.GetString(a.Body, 0, 4));
        StringAssert.IsMatch("^[0-9a-z]{6}$", Site.Host.SessionValue("CheckCode"));
    }

    [Test]
    public void ExpiryCheckStaysInForceUnderTheServer()
    {
        string text = Site.Host.Run("help/about.aspx", "bs=1");
        // When the month number is above 6, the page is only the notice; otherwise it returns
        // markup.
        if (DateTime.Now.Month > 6)
            Assert.AreEqual(Expired, text);
        else
            StringAssert.StartsWith("<", text.Trim());
    }
}
