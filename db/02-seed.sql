-- 试用数据：站长、版主、会员；两个有论坛的俱乐部；主题与回复

INSERT INTO users (user_id, user_name, nick_name, gender, is_administrator, is_forum_administrator, signature) VALUES
    (1, 'admin', '站长', 1, true, true, '欢迎来到社区'),
    (2, 'moderator', '版主老王', 1, false, false, '有问题找版主'),
    (3, 'zhangsan', '张三', 1, false, false, '拍照是一种生活态度'),
    (4, 'lisi', '李四', 2, false, false, ''),
    (5, 'wangwu', '王五', 1, false, false, ''),
    (6, 'zhaoliu', '赵六', 2, false, false, '');
SELECT setval('users_user_id_seq', 6);

INSERT INTO clubs (club_id, club_name, domain_name, brief, forum_group_option, secrecy) VALUES
    (1, '摄影俱乐部', 'photo', '爱好摄影的朋友们', 1, 0),
    (2, '读书会', 'books', '一起读书，一起分享', 1, 1),
    (3, '户外运动', 'outdoor', '还没有论坛的俱乐部', 1, 0);
SELECT setval('clubs_club_id_seq', 3);

INSERT INTO club_members (club_id, user_id, user_type) VALUES
    (1, 3, 1), (1, 4, 3), (1, 5, 2),
    (2, 4, 1), (2, 6, 3), (2, 5, 3),
    (3, 6, 1);

INSERT INTO forums (section_id, club_id, parent_id, section_name, description, display_location, sort_order) VALUES
    (1, 1, 0, '器材讨论', '相机、镜头与附件', 2, 1),
    (2, 1, 0, '作品欣赏', '晒出你的作品', 2, 2),
    (3, 1, 1, '数码相机', '数码相机的选购与使用', 2, 1),
    (4, 2, 0, '新书推荐', '最近读到的好书', 1, 1),
    (5, 2, 0, '读书笔记', '读书心得与笔记', 1, 2);
SELECT setval('forums_section_id_seq', 5);

INSERT INTO forum_moderators (section_id, user_id) VALUES (1, 2), (3, 2), (4, 2);

INSERT INTO forum_threads (thread_id, section_id, status, is_sticky, sticky_date, is_essential, hit_times) VALUES
    (1, 1, 1, false, NULL, false, 25),
    (2, 1, 2, false, NULL, true, 12),
    (3, 2, 1, true, now() + interval '7 days', false, 40),
    (4, 3, 3, false, NULL, false, 3),
    (5, 4, 1, false, NULL, true, 18),
    (6, 5, 1, false, NULL, false, 6);
SELECT setval('forum_threads_thread_id_seq', 6);

INSERT INTO forum_posts (post_id, thread_id, parent_id, section_id, user_id, author, subject, body, post_date) VALUES
    (1, 1, 0, 1, 3, '张三', '入门单反推荐', '<p>预算五千左右，想买第一台单反，大家有什么推荐？最好光圈大一些。</p>', now() - interval '5 days'),
    (2, 1, 1, 1, 4, '李四', 'Re:入门单反推荐', '<p>可以看看二手的全画幅机身。</p>', now() - interval '4 days'),
    (3, 1, 1, 1, 2, '版主老王', 'Re:入门单反推荐', '<p>先买套机，熟悉以后再换镜头。</p>', now() - interval '2 days'),
    (4, 2, 0, 1, 5, '王五', '三脚架怎么选', '<p>碳纤维的三脚架值得买吗？</p>', now() - interval '6 days'),
    (5, 2, 4, 1, 3, '张三', 'Re:三脚架怎么选', '<p>经常背着走的话值得。</p>', now() - interval '3 days'),
    (6, 3, 0, 2, 4, '李四', '秋天的银杏', '<p>公园里的银杏叶黄了，拍了几张。</p>', now() - interval '1 day'),
    (7, 4, 0, 3, 5, '王五', '微单和单反的区别', '<p>微单和单反到底差在哪里？</p>', now() - interval '10 hours'),
    (8, 5, 0, 4, 6, '赵六', '推荐几本历史书', '<p>最近想读点历史，求推荐。</p>', now() - interval '8 days'),
    (9, 5, 8, 4, 4, '李四', 'Re:推荐几本历史书', '<p>《万历十五年》不错。</p>', now() - interval '7 days'),
    (10, 5, 8, 4, 5, '王五', 'Re:推荐几本历史书', '<p>《人类简史》也可以看看。</p>', now() - interval '6 hours'),
    (11, 6, 0, 5, 4, '李四', '《活着》读后感', '<p>读完很久都没缓过来。</p>', now() - interval '2 hours');
SELECT setval('forum_posts_post_id_seq', 11);
