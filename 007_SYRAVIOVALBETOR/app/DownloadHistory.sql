-- 下载历史 DownloadHistory.mdb 的表(SQLite语法；Jet替代程序在DownloadHistory.mdb不存在时由本文件建库)。
-- 同一任务同一网址一条；ID即下载文件缓存(Tmp\<ID/1000>\<ID>.htm)的编号
CREATE TABLE DownloadHistory (ID INTEGER PRIMARY KEY AUTOINCREMENT, TaskID INTEGER, Url TEXT,
	LastModify TEXT DEFAULT '', Encoding TEXT DEFAULT '', SaveTime DATETIME);
CREATE INDEX IX_DownloadHistory_Url ON DownloadHistory (Url);
