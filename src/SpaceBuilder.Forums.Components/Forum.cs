/*
 * Carries one forum section's settings, counters and most-recent-post summary. The record
 * constructor copies each column of a loaded row into the matching property. The parameterless
 * constructor keeps the property initialisers, so a new forum starts active and searchable, shown
 * on the site forum, with thread status enabled and an empty moderator list. ResolvePermission
 * passes this forum and a user to ForumPermission, which works out the user's rights when it is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛（版块）
    /// </summary>
    public class Forum : Section
    {
        public Forum() { }

        /// <summary>
        /// The record must supply every column read below. The two enum columns are cast from their
        /// stored integers with no range check, so an unknown number becomes an unnamed enum value.
        /// </summary>
        public Forum(IDataRecord record)
        {
            SectionID = record.GetInt("section_id");
            SectionName = record.GetString("section_name");
            ClubID = record.GetInt("club_id");
            ClubName = record.GetString("club_name");
            ClubDomainName = record.GetString("club_domain_name");
            ParentID = record.GetInt("parent_id");
            Description = record.GetString("description");
            ForumType = (ForumType)record.GetInt("forum_type");
            DisplayLocation = (ForumDisplayLocation)record.GetInt("display_location");
            SortOrder = record.GetInt("sort_order");
            IsSearchable = record.GetBool("is_searchable");
            IsActive = record.GetBool("is_active");
            EnableAnonymousPosting = record.GetBool("enable_anonymous_posting");
            EnableThreadStatus = record.GetBool("enable_thread_status");
            CreateDate = record.GetDate("create_date");
            ChildCount = record.GetInt("child_count");
            TotalThreads = record.GetInt("total_threads");
            TotalPosts = record.GetInt("total_posts");
            MostRecentThreadID = record.GetInt("most_recent_thread_id");
            MostRecentPostID = record.GetInt("most_recent_post_id");
            MostRecentPostSubject = record.GetString("most_recent_post_subject");
            MostRecentPostAuthor = record.GetString("most_recent_post_author");
            MostRecentPostAuthorID = record.GetInt("most_recent_post_author_id");
            MostRecentPostDate = record.GetDate("most_recent_post_date");
        }

        /// <summary>
        /// Depth below is not read from the record; whoever arranges forums into a tree by this
        /// parent id must set it.
        /// </summary>
        public int ParentID { get; set; }

        public int ClubID { get; set; }

        public string ClubName { get; set; }

        public string ClubDomainName { get; set; }

        public string Description { get; set; } = string.Empty;

        public ForumType ForumType { get; set; } = ForumType.NormalForum;

        public ForumDisplayLocation DisplayLocation { get; set; } = ForumDisplayLocation.Forum;

        public int SortOrder { get; set; }

        public bool IsSearchable { get; set; } = true;

        public bool IsActive { get; set; } = true;

        public bool EnableAnonymousPosting { get; set; }

        public bool EnableThreadStatus { get; set; } = true;

        public DateTime CreateDate { get; set; }

        public int ChildCount { get; set; }

        public int TotalThreads { get; set; }

        public int TotalPosts { get; set; }

        public int MostRecentThreadID { get; set; }

        public int MostRecentPostID { get; set; }

        public string MostRecentPostSubject { get; set; }

        public string MostRecentPostAuthor { get; set; }

        public int MostRecentPostAuthorID { get; set; }

        public DateTime MostRecentPostDate { get; set; }

        /// <summary>
        /// 树形排列时的层级，顶级为 0
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// The record constructor does not fill this list, so it stays empty unless a caller
        /// assigns or adds moderators.
        /// </summary>
        public IList<ForumModerator> Moderators { get; set; } = new List<ForumModerator>();

        /// <summary>
        /// 用户在本论坛中的权限
        /// </summary>
        public ForumPermission ResolvePermission(User user)
        {
            // A new permission object is built on every call, so the rights reflect this forum and
            // user at that moment and are not cached on the forum.
            return new ForumPermission(this, user);
        }
    }
}
