-- 主题页：用户最近一次活动的时间，用于显示在线状态
CREATE TABLE user_activity (
    user_id int PRIMARY KEY REFERENCES users ON DELETE CASCADE,
    last_activity_date timestamp NOT NULL DEFAULT now()
);
