/*
 * Describes attachments and stores them. A TempPostAttachment built from an uploaded file reads
 * the bytes and, for images, the size. AddTemporaryPostAttachment then checks the upload
 * permission, writes the file named by its GUID and inserts a row with post_id 0. A post_id of 0
 * marks an attachment as temporary. BindTemporaryAttachments or ToggleTemporary later set post_id
 * to a real post, or ToggleTemporary deletes the row and its file. Delete removes saved
 * attachments after an edit permission check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 附件的描述；文件本身保存在附件目录中，以 AttachmentGuid 为名
    /// </summary>
    public class PostAttachmentMetaData
    {
        public PostAttachmentMetaData() { }

        public PostAttachmentMetaData(IDataRecord r)
        {
            AttachmentID = r.GetInt("attachment_id");
            // The cast requires the column to come back as a Guid value.
            AttachmentGuid = (Guid)r["attachment_guid"];
            ApplicationType = (ApplicationType)r.GetInt("application_type");
            PostID = r.GetInt("post_id");
            SectionID = r.GetInt("section_id");
            UserID = r.GetInt("user_id");
            FileName = r.GetString("file_name");
            FriendlyFileName = r.GetString("friendly_file_name");
            ContentType = r.GetString("content_type");
            ContentSize = r.GetInt("content_size");
            IsImage = r.GetBool("is_image");
            Width = r.GetInt("width");
            Height = r.GetInt("height");
            CreateDate = r.GetDate("create_date");
        }

        public int AttachmentID { get; set; }
        public Guid AttachmentGuid { get; set; }
        public ApplicationType ApplicationType { get; set; } = ApplicationType.Forums;
        /// <summary>所属的帖子，临时附件为 0</summary>
        public int PostID { get; set; }
        public int SectionID { get; set; }
        public int UserID { get; set; }
        public string FileName { get; set; }
        /// <summary>显示的文件名（已做 HTML 编码）</summary>
        public string FriendlyFileName { get; set; }
        public string ContentType { get; set; }
        public int ContentSize { get; set; }
        public bool IsImage { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 便于阅读的大小，如 12.5 K
        /// </summary>
        public string Friendlylength
        {
            // 500 bytes gives "500 字节", 12800 gives "12.5 K" and 3145728 gives "3 M". The decimal
            // separator follows the current culture.
            get { return ContentSize < 1024 ? ContentSize + " 字节" : ContentSize < 1048576 ? (ContentSize / 1024.0).ToString("0.#") + " K" : (ContentSize / 1048576.0).ToString("0.##") + " M"; }
        }
    }

    /// <summary>
    /// 已保存到帖子的附件
    /// </summary>
    public class PostAttachment : PostAttachmentMetaData
    {
        public PostAttachment(IDataRecord r) : base(r) { }
    }

    /// <summary>
    /// 发帖时上传、尚未随帖子保存的附件
    /// </summary>
    public class TempPostAttachment : PostAttachmentMetaData
    {
        public TempPostAttachment(IDataRecord r) : base(r) { }

        public TempPostAttachment(HttpPostedFile file)
        {
            // GetFileName keeps only the base name of whatever path the client sent.
            FileName = Path.GetFileName(file.FileName);
            // The name is HTML-encoded once here, and WriteFile decodes it for the download
            // header.
            FriendlyFileName = HttpUtility.HtmlEncode(FileName);
            ContentType = file.ContentType;
            Content = new byte[file.ContentLength];
            // Resetting Position makes the read start at the beginning even if the stream was read
            // before.
            file.InputStream.Position = 0;
            int read = 0;
            // Read can return fewer bytes than asked, so the loop continues until the buffer is
            // full or the stream ends. If the stream ends early, the remaining bytes stay zero and
            // ContentSize still reports the full length.
            while (read < Content.Length)
            {
                int n = file.InputStream.Read(Content, read, Content.Length - read);
                if (n <= 0) break;
                read += n;
            }
            ContentSize = Content.Length;
            // SVG types are skipped. Other image types are decoded to read their size, and a
            // decode failure leaves IsImage false with Width and Height at 0, so the upload counts
            // as a plain file.
            if (ContentType != null && ContentType.StartsWith("image/") && !ContentType.Contains("svg"))
            {
                try
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(Content)))
                    {
                        Width = image.Width;
                        Height = image.Height;
                        IsImage = true;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>上传的文件内容</summary>
        public byte[] Content { get; set; }
    }

    /// <summary>
    /// 帖子附件的保存、读取与删除
    /// </summary>
    public static class PostAttachments
    {
        const string Columns = "attachment_guid, application_type, post_id, section_id, user_id, file_name, friendly_file_name, content_type, content_size, is_image, width, height, create_date";

        /// <summary>
        /// 保存上传的临时附件（需要在版块中上传附件的权限）
        /// </summary>
        public static void AddTemporaryPostAttachment(TempPostAttachment attachment)
        {
            // The permission check comes before the file or the row is written.
            Permissions.Permissions.AccessCheck(Forums.Components.Forums.GetForum(attachment.SectionID), Permission.UploadAttachment, SBContext.Current.User);
            // The file is written first, then the row. Its post_id is the literal 0, and the
            // generated attachment_id is set back on the object.
            File.WriteAllBytes(ForumConfiguration.Instance().AttachmentSettings.GetFilePath(attachment.AttachmentGuid), attachment.Content);
            attachment.AttachmentID = Convert.ToInt32(SqlHelper.Scalar("INSERT INTO post_attachments (" + Columns + ") VALUES (@p0, @p1, 0, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11) RETURNING attachment_id",
                attachment.AttachmentGuid, (int)attachment.ApplicationType, attachment.SectionID, attachment.UserID, attachment.FileName, attachment.FriendlyFileName,
                attachment.ContentType ?? string.Empty, attachment.ContentSize, attachment.IsImage, attachment.Width, attachment.Height, attachment.CreateDate));
        }

        public static List<PostAttachment> GetPostAttachtmentMetaDatas(int postID, ApplicationType applicationType)
        {
            // The post_id > 0 condition stops a postID of 0 from returning temporary attachments.
            return SqlHelper.Query("SELECT * FROM post_attachments WHERE post_id = @p0 AND post_id > 0 AND application_type = @p1 ORDER BY attachment_id",
                r => new PostAttachment(r), postID, (int)applicationType);
        }

        /// <summary>
        /// 用户在版块中上传、尚未保存到帖子的附件
        /// </summary>
        public static List<TempPostAttachment> GetTemporaryPostAttachments(int sectionID, int userID)
        {
            // user_id > 0 leaves out uploads by the anonymous user, ID 0, so those are never
            // listed as anyone's pending attachments.
            return SqlHelper.Query("SELECT * FROM post_attachments WHERE post_id = 0 AND section_id = @p0 AND user_id = @p1 AND user_id > 0 ORDER BY attachment_id",
                r => new TempPostAttachment(r), sectionID, userID);
        }

        /// <summary>
        /// 按 GUID 取附件（临时的或已保存的）
        /// </summary>
        public static PostAttachmentMetaData GetAttachment(Guid attachmentGuid)
        {
            // Matches temporary and saved rows alike, and always returns the base type.
            return SqlHelper.QueryOne("SELECT * FROM post_attachments WHERE attachment_guid = @p0", r => new PostAttachmentMetaData(r), attachmentGuid);
        }

        /// <summary>
        /// 附件所属的帖子，没有时为 0
        /// </summary>
        public static int GetPostID(int attachmentID)
        {
            // A null scalar, meaning no such attachment, becomes 0.
            return Convert.ToInt32(SqlHelper.Scalar("SELECT post_id FROM post_attachments WHERE attachment_id = @p0", attachmentID) ?? 0);
        }

        /// <summary>
        /// 当前用户的临时附件：postID 大于 0 时保存到该帖子，否则删除（连同文件）
        /// </summary>
        public static void ToggleTemporary(ApplicationType applicationType, Guid attachmentGuid, string friendlyFileName, bool isTemporary, int postID)
        {
            // Both statements require post_id 0 and the current user's ID, so only that user's
            // attachments that are still temporary can be bound or deleted here.
            int userID = SBContext.Current.User.UserID;
            // A positive postID binds the attachment to that post. Otherwise the row is deleted,
            // and the file is removed only when a row was actually deleted.
            if (postID > 0)
                SqlHelper.Execute("UPDATE post_attachments SET post_id = @p0 WHERE attachment_guid = @p1 AND post_id = 0 AND user_id = @p2", postID, attachmentGuid, userID);
            else if (SqlHelper.Execute("DELETE FROM post_attachments WHERE attachment_guid = @p0 AND post_id = 0 AND user_id = @p1 AND user_id > 0", attachmentGuid, userID) > 0)
                File.Delete(ForumConfiguration.Instance().AttachmentSettings.GetFilePath(attachmentGuid));
        }

        /// <summary>
        /// 把用户在版块中的临时附件保存到帖子
        /// </summary>
        public static void BindTemporaryAttachments(int sectionID, int userID, int postID)
        {
            // Binds every pending upload of the user in the section in one statement. The post_id
            // = 0 condition leaves attachments already saved to other posts untouched.
            SqlHelper.Execute("UPDATE post_attachments SET post_id = @p0 WHERE post_id = 0 AND section_id = @p1 AND user_id = @p2 AND user_id > 0", postID, sectionID, userID);
        }

        /// <summary>
        /// 删除帖子的附件（需要编辑该帖子的权限）
        /// </summary>
        public static void Delete(int attachmentID, ApplicationType applicationType)
        {
            // Only saved attachments match, so a temporary one or an unknown ID returns without
            // doing anything.
            PostAttachment attachment = SqlHelper.QueryOne("SELECT * FROM post_attachments WHERE attachment_id = @p0 AND post_id > 0", r => new PostAttachment(r), attachmentID);
            if (attachment == null)
                return;
            ForumPost post = ForumPosts.GetPost(attachment.PostID);
            if (post != null)
                Permissions.Permissions.AccessCheck(post.Forum, Permission.Edit, SBContext.Current.User, post);
            // The row is deleted before the file, using the GUID read above.
            SqlHelper.Execute("DELETE FROM post_attachments WHERE attachment_id = @p0", attachmentID);
            File.Delete(ForumConfiguration.Instance().AttachmentSettings.GetFilePath(attachment.AttachmentGuid));
        }
    }
}
