/*
 * Extracts the text of a .docx file with NPOI as one HTML-style string, adding a line break and
 * two &nbsp entities after each paragraph; a missing file gives an empty string.
 */
using NPOI.XWPF.UserModel;
using System;
using System.IO;

namespace talbeno.Utils
{
    public class ReadDocxUtil
    {
        /// <summary>
        /// 读取doc文档
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadFileContentDoc(string filePath)
        {
            string text = "";
            if (System.IO.File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Open);
              
                try
                {
                        //循环每一段落,读取文本
                        foreach (var item in new XWPFDocument(fs).Paragraphs)
                        {
                            // Only body paragraphs are enumerated, so text inside tables is not
                            // included. The separator follows every paragraph, including the last.
                            text += item.ParagraphText + "<br>&nbsp&nbsp";
                        }
                        //释放资源
                        fs.Close();
                   
                }
                catch (Exception)
                {
                    // Parse errors close the stream before rethrowing, so the file handle is
                    // released.
                    fs.Close();
                    throw;
                }
                
            }
            return text;
        }
    }
}
