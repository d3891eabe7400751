/*
 * Produces a six-character verification code, keeps its lower-case form in the session under
 * "CheckCode", and sends the code as a noisy GIF image. On the first request, Page_Load passes the
 * result of GenerateCheckCode straight to CreateCheckCodeImage, so the session value is set before
 * the image bytes are written. A postback produces no image at all.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;


public partial class CheckCode : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
            this.CreateCheckCodeImage(GenerateCheckCode());
    }

    private string GenerateCheckCode()
    {
        string checkCode = string.Empty;

        System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
        byte[] buffer = new byte[4];

        // Each of the six characters comes from 4 fresh cryptographic random bytes.
        for (int i = 0; i < 6; i++)
        {
            random.GetBytes(buffer);
            // Masking with int.MaxValue clears the sign bit, so number is never negative and the
            // modulo results below stay in range.
            int number = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
            // An even number gives a digit, and an odd number gives a letter. Because 10 and 26
            // are even, the remainder keeps the parity of number. So only 0, 2, 4, 6 and 8 appear
            // as digits, and only B, D, F … Z appear as letters. For example, 12 gives '2' and 7
            // gives 'H'.
            if (number % 2 == 0)
                checkCode += (char)('0' + number % 10);
            else
                checkCode += (char)('A' + number % 26);
        }
        // The image shows upper-case letters but the session holds lower case: a code such as "B4"
        // is stored as "b4".
        Session["CheckCode"] = checkCode.ToLower();
        return checkCode;
    }

    private void CreateCheckCodeImage(string checkCode)
    {
        // A null or blank code writes nothing to the response.
        if (checkCode == null || checkCode.Trim() == string.Empty)
            return;

        // The width is 13.5 pixels per character, rounded up: six characters give 81 × 22 pixels.
        System.Drawing.Bitmap image = new System.Drawing.Bitmap((int)Math.Ceiling((checkCode.Length * 13.5)), 22);
        Graphics g = Graphics.FromImage(image);

        try
        {
            //生成随机生成器
            Random random = new Random();

            //清空图片背景色
            g.Clear(Color.White);


            //画图片的背景噪音线
            for (int i = 0; i < 25; i++)
            {
                int x1 = random.Next(image.Width);
                int x2 = random.Next(image.Width);
                int y1 = random.Next(image.Height);
                int y2 = random.Next(image.Height);

                g.DrawLine(Pens.Silver, x1, y1, x2, y2);
            }

            Font font = new System.Drawing.Font("Arial", 12, (System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline));
            System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height),
                Color.Blue, Color.DarkRed, 1.2f, true);
            g.DrawString(checkCode, font, brush, 2, 2);
            font.Dispose();
            brush.Dispose();

            //画图片的前景噪音点
            for (int i = 0; i < 100; i++)
            {
                int x = random.Next(image.Width);
                int y = random.Next(image.Height);

                // random.Next() is non-negative, so the alpha byte of each dot is at most 127.
                image.SetPixel(x, y, Color.FromArgb(random.Next()));
            }

            //画图片的边框线
            g.DrawRectangle(Pens.Silver, 0, 0, image.Width - 1, image.Height - 1);

            //保存图片数据
            MemoryStream stream = new MemoryStream();
            // The image is encoded to memory before the response is cleared, so an encoding error
            // reaches the catch block before any image headers are set.
            image.Save(stream, ImageFormat.Gif);

            //输出图片流
            Response.ClearContent();
            Response.ContentType = "image/gif";
            Response.BinaryWrite(stream.ToArray());
        }
        catch (System.Exception e)
        {
            // On any failure, the exception message becomes the response text.
            Response.Write(e.Message);
        }
        finally
        {
            // Runs on success and on failure, releasing the GDI+ graphics and bitmap.
            g.Dispose();
            image.Dispose();
        }
    }
}
