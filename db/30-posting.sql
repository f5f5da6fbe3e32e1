-- 发帖：帖子的附件（post_id = 0 为尚未随帖子保存的临时附件）与博客文章（博客站点的替身所用）

CREATE TABLE post_attachments (
    attachment_id serial PRIMARY KEY,
    attachment_guid uuid NOT NULL UNIQUE,
    application_type int NOT NULL DEFAULT 1,
    post_id int NOT NULL DEFAULT 0,
    section_id int NOT NULL,
    user_id int NOT NULL,
    file_name varchar(256) NOT NULL DEFAULT '',
    friendly_file_name varchar(256) NOT NULL DEFAULT '',
    content_type varchar(128) NOT NULL DEFAULT '',
    content_size int NOT NULL DEFAULT 0,
    is_image boolean NOT NULL DEFAULT false,
    width int NOT NULL DEFAULT 0,
    height int NOT NULL DEFAULT 0,
    create_date timestamp NOT NULL DEFAULT now()
);
CREATE INDEX post_attachments_post ON post_attachments (post_id);
CREATE INDEX post_attachments_temp ON post_attachments (section_id, user_id) WHERE post_id = 0;

CREATE TABLE blog_posts (
    post_id serial PRIMARY KEY,
    section_id int NOT NULL,
    user_id int NOT NULL,
    author varchar(64) NOT NULL DEFAULT '',
    subject varchar(256) NOT NULL DEFAULT '',
    body text NOT NULL DEFAULT '',
    post_date timestamp NOT NULL DEFAULT now(),
    blog_post_type int NOT NULL DEFAULT 0
);
