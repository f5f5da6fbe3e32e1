/*
 * Reads attachment limits, allowed extensions and the storage folder from SBConfiguration, using
 * keys that start with the prefix given at construction, so each caller can keep its own settings.
 * Every property asks SBConfiguration on each access and falls back to the built-in default.
 * ValidationRegex turns the extension list into a case-insensitive file-name pattern, and
 * GetFilePath maps the folder to disk and names each file by its GUID.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Posts.Configuration
{
    /// <summary>
    /// 附件的设置，取自 appSettings（键名以 keyPrefix 开头）：大小上限、允许的类型、保存的目录
    /// </summary>
    public class AttachmentSettings
    {
        readonly string keyPrefix;

        public AttachmentSettings(string keyPrefix)
        {
            this.keyPrefix = keyPrefix;
        }

        /// <summary>
        /// 附件大小的上限（K）
        /// </summary>
        public int MaxAttachmentSize
        {
            get { return SBConfiguration.GetSetting(keyPrefix + "MaxAttachmentSize", 2048); }
        }

        /// <summary>
        /// 允许的扩展名，以 ; 分隔
        /// </summary>
        public string Extensions
        {
            get { return SBConfiguration.GetSetting(keyPrefix + "Extensions", "jpg;jpeg;gif;png;bmp;txt;pdf;zip;rar;7z;doc;docx;xls;xlsx"); }
        }

        public bool ValidateExtensions
        {
            get { return SBConfiguration.GetSetting(keyPrefix + "ValidateExtensions", true); }
        }

        /// <summary>
        /// 匹配允许的文件名
        /// </summary>
        public Regex ValidationRegex
        {
            get
            {
                // Semicolons, commas and spaces all act as separators, and empty entries are
                // dropped, so "jpg; .png,,gif" gives jpg, .png and gif.
                string[] extensions = Extensions.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Leading dots are trimmed and each extension is escaped, so the example above
                // becomes \.(jpg|png|gif)$. That matches "Photo.PNG" but not "a.png.exe". An empty
                // list gives \.()$, which matches only a name ending in a dot.
                return new Regex(@"\.(" + string.Join("|", extensions.Select(e => Regex.Escape(e.TrimStart('.')))) + ")$", RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// 保存附件的目录（虚拟路径，默认 ~/files/）
        /// </summary>
        public string FilesPath
        {
            get { return SBConfiguration.GetSetting(keyPrefix + "FilesPath", "~/files/"); }
        }

        /// <summary>
        /// 附件文件在磁盘上的位置，目录不存在时创建
        /// </summary>
        public string GetFilePath(Guid attachmentGuid)
        {
            // A path starting with ~ or / is treated as virtual and mapped under the web
            // application; any other path is used as a physical path as given.
            string folder = FilesPath.StartsWith("~") || FilesPath.StartsWith("/") ? HostingEnvironment.MapPath(FilesPath) : FilesPath;
            // CreateDirectory does nothing when the folder already exists, so calling this for
            // every file costs little.
            System.IO.Directory.CreateDirectory(folder);
            // The N format gives 32 hex digits without hyphens, and no extension is added to the
            // file name.
            return System.IO.Path.Combine(folder, attachmentGuid.ToString("N"));
        }
    }
}
