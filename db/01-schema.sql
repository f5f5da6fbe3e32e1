-- 论坛的数据库结构（PostgreSQL）

CREATE TABLE users (
    user_id serial PRIMARY KEY,
    user_name varchar(64) NOT NULL UNIQUE,
    nick_name varchar(64) NOT NULL DEFAULT '',
    gender int NOT NULL DEFAULT 0,
    is_administrator boolean NOT NULL DEFAULT false,
    is_forum_administrator boolean NOT NULL DEFAULT false,
    is_club_administrator boolean NOT NULL DEFAULT false,
    is_file_administrator boolean NOT NULL DEFAULT false,
    web_address varchar(256) NOT NULL DEFAULT '',
    weblog varchar(256) NOT NULL DEFAULT '',
    signature text NOT NULL DEFAULT '',
    create_date timestamp NOT NULL DEFAULT now()
);

-- 俱乐部；forum_group_option 非 0 的俱乐部是论坛组
CREATE TABLE clubs (
    club_id serial PRIMARY KEY,
    club_name varchar(128) NOT NULL,
    domain_name varchar(64) NOT NULL UNIQUE,
    brief text NOT NULL DEFAULT '',
    forum_group_option int NOT NULL DEFAULT 1,
    secrecy int NOT NULL DEFAULT 0
);

-- user_type: 1 圈主, 2 管理员, 3 成员
CREATE TABLE club_members (
    club_id int NOT NULL REFERENCES clubs,
    user_id int NOT NULL REFERENCES users,
    user_type int NOT NULL DEFAULT 3,
    PRIMARY KEY (club_id, user_id)
);

CREATE TABLE forums (
    section_id serial PRIMARY KEY,
    club_id int NOT NULL REFERENCES clubs,
    parent_id int NOT NULL DEFAULT 0,
    section_name varchar(128) NOT NULL,
    description text NOT NULL DEFAULT '',
    forum_type int NOT NULL DEFAULT 1,
    display_location int NOT NULL DEFAULT 2,
    sort_order int NOT NULL DEFAULT 0,
    is_searchable boolean NOT NULL DEFAULT true,
    is_active boolean NOT NULL DEFAULT true,
    enable_anonymous_posting boolean NOT NULL DEFAULT false,
    enable_thread_status boolean NOT NULL DEFAULT true,
    create_date timestamp NOT NULL DEFAULT now()
);

CREATE TABLE forum_moderators (
    section_id int NOT NULL REFERENCES forums ON DELETE CASCADE,
    user_id int NOT NULL REFERENCES users,
    PRIMARY KEY (section_id, user_id)
);

-- 主题的标记与统计；主题的标题、作者、内容在其主题帖（parent_id = 0）
CREATE TABLE forum_threads (
    thread_id serial PRIMARY KEY,
    section_id int NOT NULL REFERENCES forums ON DELETE CASCADE,
    status int NOT NULL DEFAULT 1,
    is_sticky boolean NOT NULL DEFAULT false,
    sticky_date timestamp,
    is_locked boolean NOT NULL DEFAULT false,
    is_essential boolean NOT NULL DEFAULT false,
    is_announcement boolean NOT NULL DEFAULT false,
    hit_times int NOT NULL DEFAULT 0
);

CREATE TABLE forum_posts (
    post_id serial PRIMARY KEY,
    thread_id int NOT NULL REFERENCES forum_threads ON DELETE CASCADE,
    parent_id int NOT NULL DEFAULT 0,
    section_id int NOT NULL,
    user_id int NOT NULL DEFAULT 0,
    author varchar(64) NOT NULL DEFAULT '',
    subject varchar(256) NOT NULL DEFAULT '',
    body text NOT NULL DEFAULT '',
    post_date timestamp NOT NULL DEFAULT now(),
    is_approved boolean NOT NULL DEFAULT true,
    post_type int NOT NULL DEFAULT 0,
    user_host_address varchar(64) NOT NULL DEFAULT ''
);
-- 评分：每个用户对一个主题只评一次
CREATE TABLE ratings (
    thread_id int NOT NULL REFERENCES forum_threads ON DELETE CASCADE,
    user_id int NOT NULL REFERENCES users,
    author varchar(64) NOT NULL DEFAULT '',
    rate int NOT NULL,
    application_type int NOT NULL DEFAULT 0,
    rate_date timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (thread_id, user_id)
);

CREATE INDEX forum_posts_thread ON forum_posts (thread_id, post_id);
CREATE INDEX forum_posts_section ON forum_posts (section_id);

-- 论坛及其统计：主题数、帖子数、最新帖子
CREATE VIEW v_forums AS
SELECT f.*, c.club_name, c.domain_name AS club_domain_name,
    (SELECT count(*) FROM forums ch WHERE ch.parent_id = f.section_id) AS child_count,
    (SELECT count(*) FROM forum_threads t JOIN forum_posts p ON p.thread_id = t.thread_id AND p.parent_id = 0
        WHERE t.section_id = f.section_id AND p.is_approved) AS total_threads,
    (SELECT count(*) FROM forum_posts p WHERE p.section_id = f.section_id AND p.is_approved) AS total_posts,
    lp.thread_id AS most_recent_thread_id, lp.post_id AS most_recent_post_id, lp.subject AS most_recent_post_subject,
    lp.author AS most_recent_post_author, lp.user_id AS most_recent_post_author_id, lp.post_date AS most_recent_post_date
FROM forums f
JOIN clubs c ON c.club_id = f.club_id
LEFT JOIN LATERAL (SELECT * FROM forum_posts p WHERE p.section_id = f.section_id AND p.is_approved
    ORDER BY p.post_date DESC, p.post_id DESC LIMIT 1) lp ON true;

-- 主题：主题帖的各列加主题的标记与统计
CREATE VIEW v_forum_threads AS
SELECT rp.post_id, t.thread_id, rp.parent_id, t.section_id, rp.user_id, rp.author, rp.subject, rp.body, rp.post_date,
    rp.is_approved, rp.post_type, rp.user_host_address,
    f.club_id, t.status, t.is_sticky, t.sticky_date, t.is_locked, t.is_essential, t.is_announcement, t.hit_times,
    (SELECT count(*) FROM forum_posts p WHERE p.thread_id = t.thread_id AND p.parent_id <> 0 AND p.is_approved) AS reply_count,
    lp.post_date AS last_replied_date, lp.post_id AS most_recent_post_id,
    lp.author AS most_recent_post_author, lp.user_id AS most_recent_post_author_id,
    (SELECT count(*) FROM ratings r WHERE r.thread_id = t.thread_id) AS vote_count
FROM forum_threads t
JOIN forums f ON f.section_id = t.section_id
JOIN forum_posts rp ON rp.thread_id = t.thread_id AND rp.parent_id = 0
LEFT JOIN LATERAL (SELECT * FROM forum_posts p WHERE p.thread_id = t.thread_id AND p.is_approved
    ORDER BY p.post_date DESC, p.post_id DESC LIMIT 1) lp ON true;
