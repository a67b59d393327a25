-- 资料库 datamanage.mdb 的表与初始数据(SQLite语法；Jet替代程序在datamanage.mdb不存在时由本文件建库)。
-- 表名为实体类名去掉Entity，列名为属性名去掉TB。

-- 资料库文件夹；根目录编号0(Program.ini [SystemData] DirectorID)
CREATE TABLE Directory (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT DEFAULT '', ParentID INTEGER DEFAULT 0,
	[Desc] TEXT DEFAULT '', TagType INTEGER DEFAULT 0);
-- 资料库中的数据；Upload为1表示已同步
CREATE TABLE DataTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, Title TEXT DEFAULT '', URL TEXT DEFAULT '',
	Author TEXT DEFAULT '', Source TEXT DEFAULT '', SourceReleaseTime TEXT DEFAULT '',
	Image TEXT DEFAULT '', SourceFile TEXT DEFAULT '', DirectoryID INTEGER DEFAULT 0,
	[Desc] TEXT DEFAULT '', Content TEXT DEFAULT '', ResourceID INTEGER DEFAULT 0,
	TagType INTEGER DEFAULT 0, BrowseTimes INTEGER DEFAULT 0,
	CreateTime DATETIME DEFAULT (datetime('now','localtime')), Upload INTEGER DEFAULT 0);
CREATE INDEX IX_DataTable_Dir ON DataTable (DirectoryID);
CREATE TABLE Tags (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT);
CREATE TABLE DataTags (ID INTEGER PRIMARY KEY AUTOINCREMENT, DataID INTEGER, TagID INTEGER);

-- 应用(左侧任务类型)。Type：1按规则的关键词检索,2 RSS,3网站采集,4网页,-1邮件,-2站点组,-3职位检索,-4导航网址
-- ResultIndexs：检索结果各项存入的列(0标题,1网址,2摘要,3作者,4来源,5发布时间)
CREATE TABLE Resource (ID INTEGER PRIMARY KEY, Name TEXT, Type INTEGER, IsTree INTEGER DEFAULT 0,
	IsXmlData INTEGER DEFAULT 0, IsSearchByRule INTEGER DEFAULT 0, MaxDownloadPage INTEGER DEFAULT 1,
	ResultIndexs TEXT DEFAULT '', ResultOtherInfos TEXT DEFAULT '');
-- 任务；所选规则、站点组、网站的ID在TaskWebSite中
CREATE TABLE Task (ID INTEGER PRIMARY KEY AUTOINCREMENT, ResourceID INTEGER, ParentID INTEGER DEFAULT 0,
	Name TEXT DEFAULT '', Condition TEXT DEFAULT '', AutoSearch TEXT DEFAULT '',
	AutoSave TEXT DEFAULT '', AutoDispose TEXT DEFAULT '0', LastExecuteTime DATETIME,
	SearchIndex INTEGER DEFAULT 0);
CREATE TABLE TaskWebSite (ID INTEGER PRIMARY KEY AUTOINCREMENT, TaskID INTEGER, WebSiteID INTEGER);
-- 任务结果；Status 0正常 1已删除，ReadSign 0未读 1已读
CREATE TABLE TaskData (ID INTEGER PRIMARY KEY AUTOINCREMENT, TaskID INTEGER, SearchIndex INTEGER DEFAULT 0,
	Title TEXT DEFAULT '', Url TEXT DEFAULT '', Abstract TEXT DEFAULT '', Author TEXT DEFAULT '',
	Source TEXT DEFAULT '', PubDate TEXT DEFAULT '', Keywords TEXT DEFAULT '', Content TEXT DEFAULT '',
	SourceFile TEXT DEFAULT '', Score REAL DEFAULT 0, Status INTEGER DEFAULT 0,
	ReadSign INTEGER DEFAULT 0, CreateTime DATETIME DEFAULT (datetime('now','localtime')));
CREATE INDEX IX_TaskData_Task ON TaskData (TaskID);
-- XML数据的应用的结果
CREATE TABLE XmlData (ID INTEGER PRIMARY KEY AUTOINCREMENT, TaskID INTEGER, SearchIndex INTEGER DEFAULT 0,
	SiteName TEXT DEFAULT '', Name TEXT DEFAULT '', Url TEXT DEFAULT '', Content TEXT DEFAULT '',
	Status INTEGER DEFAULT 0, CreateTime DATETIME DEFAULT (datetime('now','localtime')));
-- 职位检索结果；Status 0未看 1已看
CREATE TABLE Job (ID INTEGER PRIMARY KEY AUTOINCREMENT, TaskID INTEGER, SearchIndex INTEGER DEFAULT 0,
	Title TEXT DEFAULT '', Company TEXT DEFAULT '', Area TEXT DEFAULT '', URL TEXT DEFAULT '',
	PubDate TEXT DEFAULT '', Score REAL DEFAULT 0, Status INTEGER DEFAULT 0,
	CreateTime DATETIME DEFAULT (datetime('now','localtime')));
-- 邮件任务收到的邮件；Slave为附件路径(相对程序目录，逗号分隔)
CREATE TABLE Email (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT DEFAULT '', Addresser TEXT DEFAULT '',
	Recipients TEXT DEFAULT '', [Time] DATETIME, Content TEXT DEFAULT '', TaskID INTEGER,
	Type INTEGER DEFAULT 0, Slave TEXT DEFAULT '', [Max] INTEGER DEFAULT 0, SearchIndex INTEGER DEFAULT 0);

-- 站点组；顶层组的ParentID为应用ID，charge为1的是收费组。-4应用的组ID即职位服务器的网址类型
CREATE TABLE SiteGroup (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER, [Desc] TEXT DEFAULT '',
	charge INTEGER DEFAULT 0);
-- 搜索引擎规则；Content为SymmetricMethod加密的五项(网站名,检索网址,翻页,条件对应,提取规则)，以\u0007分隔
CREATE TABLE Rule (ID INTEGER PRIMARY KEY, SiteGroupID INTEGER, Content TEXT, Reliability INTEGER DEFAULT 0);
-- 服务器提供的网站
CREATE TABLE WebSite (ID INTEGER PRIMARY KEY, SiteGroupID INTEGER, Name TEXT, Url TEXT,
	State INTEGER DEFAULT 0);
-- 用户加入的网站
CREATE TABLE LWebSite (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT DEFAULT '', Url TEXT, [Desc] TEXT DEFAULT '');

INSERT INTO Directory (ID, Name, ParentID, [Desc]) VALUES (0, '我的资料库', -1, '资料库根目录');

INSERT INTO Resource (ID, Name, Type, IsSearchByRule, MaxDownloadPage, ResultIndexs) VALUES (1, '关键词搜索', 1, 1, 2, '0,1,2');
INSERT INTO Resource (ID, Name, Type) VALUES (2, 'RSS订阅', 2);
INSERT INTO Resource (ID, Name, Type, MaxDownloadPage) VALUES (3, '网站采集', 3, 1);
INSERT INTO Resource (ID, Name, Type) VALUES (4, '网页监测', 4);
INSERT INTO Resource (ID, Name, Type) VALUES (5, '行业网站', -2);
INSERT INTO Resource (ID, Name, Type) VALUES (6, '网址导航', -4);
INSERT INTO Resource (ID, Name, Type) VALUES (54, '邮件', -1);
INSERT INTO Resource (ID, Name, Type) VALUES (278, '职位搜索', -3);

INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (1001, '综合搜索', 1, '免费的搜索引擎', 0);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (1002, '专业搜索', 1, '收费的搜索引擎', 1);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (1101, '本机RSS频道', 2, '', 0);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (1201, '新闻网站', 5, '', 0);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (1202, '收费行业网站', 5, '', 1);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (100, '个人主页', 6, '', 0);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (106, '已发布的职位', 6, '', 0);
INSERT INTO SiteGroup (ID, Name, ParentID, [Desc], charge) VALUES (111, '已接收的简历', 6, '', 0);

INSERT INTO Rule (ID, SiteGroupID, Content, Reliability) VALUES (2001, 1001, '/j8YCeVJEhMhOAMOhnrckhi2OIPepJsyihyjEwcOEqtQqtjkHMF473zAmg41gpR+dmawaN6bwdQHcjIukDTFF63F4ej/Vu0jHvEquox2+YjFmZ7gs3V6MKXU7A2H1zsuTBRaIyQ264lw306/waNbWH1sJLqFEdJm0XpJis6Zztucb6GRx6pmkw==', 5);
INSERT INTO Rule (ID, SiteGroupID, Content, Reliability) VALUES (2002, 1001, '/j8YCeVJEhPpJ9ur18PnwIRPfcuUyc/kpHp/32YDmfYgLMzHc5VtrPysyilitEyiuJNdtkZ3cIrszrTqULz6Wz+LBx/dh9Ly/zvGuB+7z/u+Op64JVnoB05a9Xg1x4T+SLMIXrKJK84GCmmFzQNchlnpHs0FSVZAiV8uiy7t3btgkvnoE+ZLyOs/huAZPTxQ', 4);
INSERT INTO Rule (ID, SiteGroupID, Content, Reliability) VALUES (2003, 1002, 'J/gx2kAYLip3X4rOuNKglGhg6upSMTFObRRWubchWBpC0L5xd6gzRXzgi9YjYlMGxlfO2HCd19DIZaFKWQ0jygXvX4P6V7fvHYShbZ6OzkEHdnak+VbK2emQHi61QLv/8rug8fMuTn3Ob42G7aVbDV/AlufRysv7h+eiZIoBJvCXJrVbaMfYj0fvADgXkTiV', 5);

INSERT INTO WebSite (ID, SiteGroupID, Name, Url, State) VALUES (3001, 1101, '本机新闻RSS', 'http://127.0.0.1:8733/rss.xml', 0);
INSERT INTO WebSite (ID, SiteGroupID, Name, Url, State) VALUES (3101, 1201, '本机新闻网', 'http://127.0.0.1:8733/news.html', 1);
INSERT INTO WebSite (ID, SiteGroupID, Name, Url, State) VALUES (3102, 1201, '本机行业网', 'http://127.0.0.1:8733/trade.html', 0);
