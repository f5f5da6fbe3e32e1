/*
 * A thread is its root post plus thread-wide flags and counters. The record constructor reads the
 * post columns through the base class and then the thread columns, so its rows must come from the
 * thread view, as GetThread and GetThreads supply. PrevThreadID and NextThreadID run a database
 * query on every read.
 */
using System;
using System.Data;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛主题：主题帖及主题的统计与标记
    /// </summary>
    public class ForumThread : ForumPost
    {
        public ForumThread() { }

        public ForumThread(IDataRecord record) : base(record)
        {
            ClubID = record.GetInt("club_id");
            Status = (ThreadStatus)record.GetInt("status");
            IsSticky = record.GetBool("is_sticky");
            StickyDate = record.GetDate("sticky_date");
            IsLocked = record.GetBool("is_locked");
            IsEssential = record.GetBool("is_essential");
            IsAnnouncement = record.GetBool("is_announcement");
            HitTimes = record.GetInt("hit_times");
            ReplyCount = record.GetInt("reply_count");
            LastRepliedDate = record.GetDate("last_replied_date");
            MostRecentPostID = record.GetInt("most_recent_post_id");
            MostRecentPostAuthor = record.GetString("most_recent_post_author");
            MostRecentPostAuthorID = record.GetInt("most_recent_post_author_id");
        }

        public int ClubID { get; set; }

        /// <summary>
        /// CreateThread also stores a None status as NotSet.
        /// </summary>
        public ThreadStatus Status { get; set; } = ThreadStatus.NotSet;

        public bool IsSticky { get; set; }

        /// <summary>
        /// Only sent to the database while IsSticky is true. Forum thread lists treat a thread as
        /// sticky only until this date passes.
        /// </summary>
        public DateTime StickyDate { get; set; }

        public bool IsLocked { get; set; }

        public bool IsEssential { get; set; }

        public bool IsAnnouncement { get; set; }

        public int HitTimes { get; set; }

        /// <summary>
        /// 回复数，不含主题帖
        /// </summary>
        public int ReplyCount { get; set; }

        public DateTime LastRepliedDate { get; set; }

        public int MostRecentPostID { get; set; }

        public string MostRecentPostAuthor { get; set; }

        public int MostRecentPostAuthorID { get; set; }

        /// <summary>
        /// 同一论坛中的上一主题，没有时为 0
        /// </summary>
        public int PrevThreadID
        {
            // Runs a query on each access and returns 0 when no earlier approved thread exists.
            get { return ForumPosts.GetAdjacentThreadID(ThreadID, true); }
        }

        /// <summary>
        /// 同一论坛中的下一主题，没有时为 0
        /// </summary>
        public int NextThreadID
        {
            get { return ForumPosts.GetAdjacentThreadID(ThreadID, false); }
        }
    }
}
