/*
 * Text helpers for the pages. The In methods prepare form input for storage by trimming,
 * collapsing runs of spaces, HTML-encoding and turning apostrophes into &apos;. The OutString
 * overloads undo that for display or shorten text by a byte count. The class derives from Page to
 * reach Server, and calls on one instance share the objregex and outstr fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using System.Text;
namespace HtmlTextFormat
{
    public class TextFormat : System.Web.UI.Page
    {
        //引用正则
        Regex objregex;
        string outstr;
        /// <summary>
        /// Reverses InSingleLine for display: HtmlDecode, then &amp;apos; back to an apostrophe.
        /// </summary>
        public string OutString(string instr)
        {
            instr = Server.HtmlDecode(instr);
            instr = instr.Replace("&apos;", "\'");
            return instr;
        }
        /// <summary>
        /// Counts Encoding.Default bytes: text of at most x bytes returns whole, longer text is
        /// copied until the copy holds at least 2x bytes. Example: x=5 on a 12-byte ASCII string
        /// returns its first 10 characters.
        /// </summary>
        public string OutString(string instr,int x)
        {
            byte[] by = System.Text.Encoding.Default.GetBytes(instr);
            if (by.Length>x)
            {
                outstr = "";
                for (int i = 0; i < instr.Length; i++)
                {
                    byte[] b1 =System.Text.Encoding.Default.GetBytes(outstr);
                    if (b1.Length>=x*2) break;
                    outstr = outstr + instr.Substring(i, 1);
                }
                return outstr;

                
            }
            else
            {
                return instr;
            }
            
        }
        /// <summary>
        /// Same cut; with prolong true, "..." marks it, but text between x and 2x bytes returns
        /// whole without it.
        /// </summary>
        public string OutString(string instr, int x,bool prolong)
        {
            byte[] by = System.Text.Encoding.Default.GetBytes(instr);
            if (by.Length > x)
            {
                outstr = "";
                for (int i = 0; i < instr.Length; i++)
                {
                    byte[] b1 = System.Text.Encoding.Default.GetBytes(outstr);
                    if (b1.Length < x*2 ) outstr = outstr + instr.Substring(i, 1);
                    else if (prolong == false) break;
                    else
                    {
                        outstr = outstr +"...";
                        break;
                    }
                }
                return outstr;
            }
            else
            {
                return instr;
            }
        }
        public string InSingleLine(string instr)
        {
             instr = instr.Trim();
            
            //去空格函数
            objregex = new Regex(" +");
            // Only runs of spaces collapse; tabs and line breaks are kept.
            instr = objregex.Replace(instr, " ");
            instr=Server.HtmlEncode(instr);

            instr = instr.Replace("'","&apos;");
            return instr;
        }
        public string InFreeText(string instr,int x)
        {
            // Apostrophes are removed, not encoded, and the limit counts characters.
            instr = instr.Replace("'", "");
            if (instr.Length > x)
            {
                instr = instr.Substring(0, x);
            }
            return instr;
        }
        public string InMultiLine(string instr)
        {
            instr = instr.Trim();
            
            //去空格函数
            objregex = new Regex(" +");
            instr = objregex.Replace(instr, " ");
            // Spaces beside line breaks go and double breaks become single; one pass turns three
            // breaks into two.
            instr = instr.Replace(Environment.NewLine + " ", Environment.NewLine);
            instr = instr.Replace(" " + Environment.NewLine, Environment.NewLine);
            instr = instr.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);
            instr = Server.HtmlEncode(instr);
            instr = instr.Replace("'", "&apos;");
            
            return instr;
        }
        public string InMultiLine(string instr, int x)
        {
            instr = instr.Trim();
            //去空格函数
            objregex = new Regex(" +");
            instr = objregex.Replace(instr, " ");
            instr = instr.Replace(Environment.NewLine + " ", Environment.NewLine);
            instr = instr.Replace(" " + Environment.NewLine, Environment.NewLine);
            instr = instr.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);
            instr = Server.HtmlEncode(instr);
            instr = instr.Replace("'", "&apos;");
            // A cut after encoding can split an entity, so a trailing & with no ; is removed:
            // "a&amp;b" cut to 4 gives "a&am", then "a".
            if (instr.Length > x)
            {
                //不留下被截断的字符实体
                instr = Regex.Replace(instr.Substring(0, x), "&[^;]*$", "");
            } 
            return instr;
        }
        public string InPassWord(string instr)
        {
            instr = instr.Trim();
            //去空格函数
            objregex = new Regex(" +");
            instr = objregex.Replace(instr, " ");

            instr = instr.Replace("'", "");        
            // Returns the MD5 hash as hexadecimal text, computed after trimming, space collapsing
            // and apostrophe removal.
            instr = FormsAuthentication.HashPasswordForStoringInConfigFile(instr, "md5"); 
            return instr;
        }
    }
}
