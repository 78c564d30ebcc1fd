/*
 * Appends one timestamped line to a fixed file on each call, creating its folder first; the file
 * is opened and closed on every call.
 */
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// 文本日志，追加写入指定文件
    /// </summary>
    public class Log
    {
        private readonly string _filePath;

        public Log(string filePath)
        {
            _filePath = filePath;
        }

        public void log(string msg)
        {
            // The path is made absolute first, so a bare file name resolves against the current
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath)));
            File.AppendAllText(_filePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
        }
    }
}
