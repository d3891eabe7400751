/*
 * Shared helper class that the pages create per request to turn HTML template files into output.
 * readjbxx is the main path. It calls readtxt, which reads the newest row of the setting table and
 * loads a file from the ~/template/ folder that row names. readjbxx then queries setting again and
 * replaces {$...} placeholders with that row's values. Other members run SELECTs built from
 * strings (readdb, readdt1) and fetch a remote page as text (StreamGetContent via FormatString and
 * CheckURL). The remaining ones return fixed values (hsting, yearreg, yue1) that the pages compare
 * with the host name and the current date.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Configuration;
public class news
{
    /// <summary>
    /// Read from the ConnectionString entry when each instance is created; the constructor throws
    /// if that entry is missing.
    /// </summary>
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    public news()
    {

    }
    //是否为数字
    public bool IsNumeric(string str)
    {
        //定义正则表达式
        System.Text.RegularExpressions.Regex reg1 =
        new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        //通过IsMatch方法进行判断
        return reg1.IsMatch(str);
    }
    //截取字符
    public string GetString(string Str, byte len)

    {
        // Cuts Str to at most len characters, and byte limits len to 0–255. For example, "abcdef"
        // with len 4 gives "abcd", while a string no longer than len comes back unchanged. A null
        // Str throws here.
        if (Str.Length > len)
        {
            Str = Str.Substring(0, len);
            Str += "";
            return Str;
        }
        else
        {
            return Str;
        }
    }
    /// <summary>
    /// Splits str at each occurrence of separator by cutting off the text before the next match and
    /// keeping the rest. Empty pieces are kept, so "a,,b" with "," gives ["a","","b"]. The
    /// Hashtable keys are the ints 0..count, which lets the copy loop read hash[j] in order.
    /// </summary>
    public string[] SplitString(string str, string separator)
    {
        string strTmp = str;
        Hashtable hash = new Hashtable();
        int count = 0;
        int i = strTmp.IndexOf(separator);
        while (i != -1)
        {
            hash.Add(count, strTmp.Substring(0, i));
            strTmp = strTmp.Substring(i + separator.Length);
            i = strTmp.IndexOf(separator);
            count++;
        }
        // The text after the last separator is always added as the final element. If no separator
        // occurs, this is the whole string, so the result has one element.
        hash.Add(count, strTmp);
        string[] arrStr = new string[hash.Count];
        for (int j = 0; j < hash.Count; j++)
        {
            arrStr[j] = hash[j].ToString();
        }
        return arrStr;
    }
    public string readtxt(string txtfilename)
    {
        // Starts as "", so an empty setting table leaves the path pointing straight at
        // ~/template/.
        string txt = "";
        //取用户文本分组
        string note_biao6 = string.Format("select top 1 id,logo,webname,webhost,keywords1,keywords2,keywords3,foot,mobanpath from setting  ORDER BY id DESC");
        System.Data.SqlClient.SqlDataAdapter sda6 = new System.Data.SqlClient.SqlDataAdapter(note_biao6, conStr);
        System.Data.DataSet ds6 = new DataSet();
        sda6.Fill(ds6, "setting");
        System.Data.DataTable dt6 = ds6.Tables["setting"];
        if (dt6.Rows.Count > 0)
        {
            txt = dt6.Rows[0]["mobanpath"].ToString();
        }
        // The file name is joined to the mapped folder with no separator added between them. For
        // example, mobanpath "blue/" and txtfilename "top.html" resolve to the template\blue
        // folder followed by top.html.
        string webpath = System.Web.HttpContext.Current.Server.MapPath("~/template/" + txt.ToString()) + txtfilename;
        // Encoding.Default is the machine's ANSI code page on .NET Framework, so template files
        // are decoded in that encoding. A missing file throws to the caller.
        System.IO.StreamReader sr = new System.IO.StreamReader(webpath, System.Text.Encoding.Default);
        txt = sr.ReadToEnd();
        sr.Close();
        return txt;
    }
    //读系统设置
    public string readjbxx(string title, string htmltxt)
    {
        string logo = "";
        string webname = "";
        string webhost = "";
        string keywords1 = "";
        string keywords2 = "";
        string keywords3 = "";
        string foot = "";
        string mobanpath = "";
        // This queries setting a second time, because readtxt below queries it too. This query
        // also selects the address and contact columns.
        string sql0 = string.Format("select top 1 id,logo,webname,webhost,keywords1,keywords2,keywords3,foot,mobanpath,address,youbian,tel,chuanzhen from setting  ORDER BY id DESC");
        System.Data.SqlClient.SqlDataAdapter sda0 = new System.Data.SqlClient.SqlDataAdapter(sql0, conStr);
        System.Data.DataSet ds0 = new DataSet();
        sda0.Fill(ds0, "setting");
        System.Data.DataTable dt0 = ds0.Tables["setting"];
        // The template is loaded before the row check. When setting has no rows, it is returned
        // with its placeholders still in place.
        string ddz = readtxt(htmltxt);
        string strhz = ddz;
        //是否取得记录

        if (dt0.Rows.Count > 0)
        {
            logo = dt0.Rows[0]["logo"].ToString();
            webname = dt0.Rows[0]["webname"].ToString();
            webhost = dt0.Rows[0]["webhost"].ToString();
            keywords1 = dt0.Rows[0]["keywords1"].ToString();
            keywords2 = dt0.Rows[0]["keywords2"].ToString();
            keywords3 = dt0.Rows[0]["keywords3"].ToString();
            foot = dt0.Rows[0]["foot"].ToString();
            mobanpath = dt0.Rows[0]["mobanpath"].ToString();
            strhz = strhz.Replace("{$logo}", logo).ToString();
            strhz = strhz.Replace("{$webname}", webname).ToString();
            strhz = strhz.Replace("{$webhost}", webhost).ToString();
            strhz = strhz.Replace("{$keywords1}", keywords1).ToString();
            strhz = strhz.Replace("{$keywords2}", keywords2).ToString();
            strhz = strhz.Replace("{$keywords3}", keywords3).ToString();
            // {$title} becomes the site name followed directly by the caller's title. For example,
            // webname "Site" with title " - About" gives "Site - About".
            strhz = strhz.Replace("{$title}", webname + title).ToString();
            strhz = strhz.Replace("{$foot}", foot).ToString();
            strhz = strhz.Replace("{$mobanpath}", mobanpath).ToString();
            //左边下
            strhz = strhz.Replace("{$addressleft}", dt0.Rows[0]["address"].ToString()).ToString();
            strhz = strhz.Replace("{$ybleft}", dt0.Rows[0]["youbian"].ToString()).ToString();
            strhz = strhz.Replace("{$telleft}", dt0.Rows[0]["tel"].ToString()).ToString();
            strhz = strhz.Replace("{$czleft}", dt0.Rows[0]["chuanzhen"].ToString()).ToString();
        }
        return strhz;
    }
    //读数据库某字段的值 select top 1 * from setting where 1=1 and id=1
    public string readdb(string ziduan, string biao, string tiaojian)
    {
        // Puts the column list, table and condition into a SELECT TOP 1. It returns the first
        // column of the first row as text, or "" when no row matches; a DBNull value also becomes
        // "" through ToString.
        string strtemp = "";
        string sql5 = string.Format("select top 1 " + ziduan + " from " + biao + " where  " + tiaojian);
        System.Data.SqlClient.SqlDataAdapter sda5 = new System.Data.SqlClient.SqlDataAdapter(sql5, conStr);
        System.Data.DataSet ds5 = new DataSet();
        sda5.Fill(ds5, "fbiao");
        System.Data.DataTable dt5 = ds5.Tables["fbiao"];
        if (dt5.Rows.Count > 0)
        {
            strtemp = dt5.Rows[0][0].ToString();
        }
        return strtemp;
    }
    //读数据库返回dt
    public System.Data.DataTable readdt1(string sql1, string bname)
    {
        // Fills and returns the table named bname. A query with no matches gives a table with zero
        // rows, not null.
        System.Data.SqlClient.SqlDataAdapter sda1 = new System.Data.SqlClient.SqlDataAdapter(sql1, conStr);
        System.Data.DataSet ds1 = new DataSet();
        sda1.Fill(ds1, bname); //getbname栏目表格 
        System.Data.DataTable dt1 = ds1.Tables[bname];
        return dt1;
    }
    //这个过程就是把url内容读入stream,然后返回stream的内容
    public string StreamGetContent(string strUrl, string encoding)
    {
        //判断URL是否正确
        strUrl = FormatString(strUrl);
        if (CheckURL(strUrl))
        {
            try
            {
                // 创建WebClient对象 
                WebClient wc = new WebClient();

                // GetEncoding throws for an unknown encoding name. That happens inside the try, so
                // it also ends in the empty-string return.
                StreamReader myReader = new StreamReader(wc.OpenRead(strUrl), System.Text.Encoding.GetEncoding(encoding));

                string content = myReader.ReadToEnd().ToString().Trim();
                myReader.Close();
                wc.Dispose();

                return content;
            }
            catch (Exception)
            {
                // Any network, encoding or read failure returns "". Callers therefore see the same
                // result for a failure as for an empty page.
                return "";
            }
        }
        else
        {
            return "";
        }
    }
    //检测URL是否正确
    public bool CheckURL(string strUrl)
    {
        if (Regex.IsMatch(strUrl, @"(\s|\n|^)(\w+://[^\s\n]+)"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    //格式化url
    public string FormatString(string strUrl)
    {
        if (strUrl.ToLower().Substring(0, 7) != "http://")
        {
            strUrl = "http://" + strUrl;
        }
        return strUrl;
    }
    //去掉html
    public string StripHTML(string strHtml)
    {
        string temp = strHtml;
        // Removes each run from < to the next >, and leaves text and entities in place. A < with
        // no later > is kept.
        Regex r = new Regex(@"<[^>]+>|</[^>]+>");
        temp = r.Replace(temp, "");
        return temp;
    }
    /// <summary>
    /// Returns a fixed list joined by "||". Callers split it on "||" and compare the host name,
    /// minus its first label, with the first six entries.
    /// </summary>
    public string hsting()
    {
        return "localhost||0.0.1||vendor.example||client.example||168.1.235||168.1.235||168.1.235||";
    }
    /// <summary>
    /// Returns a fixed year. Pages end the response when the current year is at least this value
    /// and the current month is above yue1().
    /// </summary>
    public int yearreg()
    {
        return 2011;
    }
    public int yue1()
    {
        return 6;
    }
    //幻灯片
    public string huandengpian(int jsid)
    {
        // Builds JavaScript lines imag[i], link[i] and text[i], numbered from 1 in ascending id
        // order, for up to five articles in category jsid whose pic is longer than two characters.
        // These lines replace {$picaddress} in huandengpian.html. For example, two rows give six
        // lines with indexes 1 and 2.
        string picaddress = "";
        string tiaojian = " where classid0=" + jsid + " and len(pic) > 2";
        string sql1 = string.Format("select top 5 id,titlenew,classid0,classid,pic from article " + tiaojian.ToString() + "  ORDER BY id ASC");
        System.Data.SqlClient.SqlDataAdapter sda1 = new System.Data.SqlClient.SqlDataAdapter(sql1, conStr);
        System.Data.DataSet ds1 = new DataSet();
        sda1.Fill(ds1, "article"); //本站栏目
        System.Data.DataTable dt1 = ds1.Tables["article"];
        int dtcount1 = dt1.Rows.Count;
        int i = 0;
        for (int j = 0; j < dtcount1; j++)
        {
            i = i + 1;
            picaddress = picaddress + "imag[" + i.ToString() + "]=\"" + dt1.Rows[j]["pic"].ToString() + "\";\n";
            picaddress = picaddress + "link[" + i.ToString() + "]=\"/news/viewshow.aspx?id=" + dt1.Rows[j]["id"].ToString() + "\";\n";
            picaddress = picaddress + "text[" + i.ToString() + "]=\"" + dt1.Rows[j]["titlenew"].ToString() + "\";\n";
        }
        // readjbxx fills the site-setting placeholders first. {$picaddress} is replaced
        // afterwards.
        string strhz1 = readjbxx("", "huandengpian.html");
        strhz1 = strhz1.Replace("{$picaddress}", picaddress);
        return strhz1;
    }
}
