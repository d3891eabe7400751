-- The site's database, in T-SQL for SQL Server.
-- stubs/sqlserver (the stand-in used by the tests and `make run`) creates its
-- database from this file on first start.

CREATE TABLE [setting] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logo] nvarchar(255) NULL,
    [webname] nvarchar(100) NULL,
    [webhost] nvarchar(255) NULL,
    [keywords1] nvarchar(500) NULL,
    [keywords2] nvarchar(500) NULL,
    [keywords3] nvarchar(500) NULL,
    [foot] nvarchar(max) NULL,
    [mobanpath] nvarchar(100) NULL,
    [address] nvarchar(255) NULL,
    [youbian] nvarchar(50) NULL,
    [tel] nvarchar(100) NULL,
    [chuanzhen] nvarchar(100) NULL
);
GO

CREATE TABLE [admin] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [admin] nvarchar(50) NULL,
    [password] nvarchar(100) NULL,
    [levels] int NULL DEFAULT (0),
    [date1] datetime NULL DEFAULT (getdate()),
    [wenti] nvarchar(100) NULL,
    [daan] nvarchar(100) NULL
);
GO

CREATE TABLE [new_class] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [class] nvarchar(100) NULL,
    [class1] int NULL DEFAULT (0),
    [pic] nvarchar(255) NULL
);
GO

CREATE TABLE [article] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [titlenew] nvarchar(255) NULL,
    [Nkey] nvarchar(255) NULL,
    [pic] nvarchar(255) NULL,
    [zuozhe] nvarchar(100) NULL,
    [nr] nvarchar(max) NULL,
    [classid0] int NULL DEFAULT (0),
    [classid] int NULL DEFAULT (0),
    [laiyuan] nvarchar(255) NULL,
    [titlecolor] nvarchar(50) NULL,
    [tuijian] bit NOT NULL DEFAULT (0),
    [shenghe] bit NOT NULL DEFAULT (0),
    [hot] int NULL DEFAULT (0),
    [date1] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [help_1] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [title1] nvarchar(100) NULL,
    [nr] nvarchar(max) NULL,
    [pic] nvarchar(255) NULL,
    [jianjie] nvarchar(max) NULL,
    [biaoshi] nvarchar(50) NULL,
    [xiangmu] nvarchar(255) NULL,
    [lei] int NULL DEFAULT (0),
    [date1] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [webpage_proclass] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [class] nvarchar(100) NULL,
    [classid1] int NULL DEFAULT (0),
    [classid2] int NULL DEFAULT (0),
    [pic] nvarchar(255) NULL
);
GO

CREATE TABLE [webpage_pro] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [classid1] int NULL DEFAULT (0),
    [classid2] int NULL DEFAULT (0),
    [proname] nvarchar(255) NULL,
    [proguige] nvarchar(255) NULL,
    [projiage] float NULL DEFAULT (0),
    [pro_pic] nvarchar(255) NULL,
    [Nkey] nvarchar(255) NULL,
    [miaoshu] nvarchar(max) NULL,
    [Content] nvarchar(max) NULL,
    [Content1] nvarchar(max) NULL,
    [hot] int NULL DEFAULT (0),
    [ordername] int NULL DEFAULT (0),
    [userid] int NULL DEFAULT (0),
    [tuijian] bit NOT NULL DEFAULT (0),
    [shenghe] bit NOT NULL DEFAULT (0),
    [shiping] bit NOT NULL DEFAULT (0),
    [titlecolor] nvarchar(50) NULL,
    [date1] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [ad] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ad_title] nvarchar(255) NULL,
    [links] nvarchar(255) NULL,
    [pic] nvarchar(255) NULL,
    [jscode] nvarchar(max) NULL,
    [date1] datetime NULL DEFAULT (getdate()),
    [date2] datetime NULL DEFAULT (getdate()),
    [lei] bit NOT NULL DEFAULT (0),
    [shenghe] bit NOT NULL DEFAULT (0)
);
GO

-- Seed rows: what the code needs on a new install.

-- The one settings row; mobanpath names the folder under src/template/.
INSERT INTO [setting] ([logo], [webname], [webhost], [keywords1], [keywords2], [keywords3], [foot], [mobanpath], [address], [youbian], [tel], [chuanzhen])
VALUES (N'', N'企业网站', N'localhost', N'企业网站', N'企业网站', N'企业网站', N'版权所有 企业网站', N'default/', N'', N'', N'', N'');
GO

-- The administrator: admin / admin (the login compares the password as stored).
INSERT INTO [admin] ([admin], [password], [levels], [wenti], [daan]) VALUES (N'admin', N'admin', 1, N'', N'');
GO

-- News categories 1 to 5. 1 is the default top category (bigid) and the slideshow's
-- (articles with classid0=1 and a picture); 3 is the default ncid; the home page lists
-- articles with classid 4 and 5, so 3, 4 and 5 are sub-categories of 1.
INSERT INTO [new_class] ([class], [class1]) VALUES (N'新闻中心', 0);
INSERT INTO [new_class] ([class], [class1]) VALUES (N'公司新闻', 0);
INSERT INTO [new_class] ([class], [class1]) VALUES (N'行业新闻', 1);
INSERT INTO [new_class] ([class], [class1]) VALUES (N'新闻动态', 1);
INSERT INTO [new_class] ([class], [class1]) VALUES (N'通知公告', 1);
GO

-- One approved article: the home page shows the first approved article.
INSERT INTO [article] ([titlenew], [nr], [classid0], [classid], [shenghe]) VALUES (N'网站开通', N'<p>欢迎访问本站。</p>', 1, 3, 1);
GO

-- Product categories 1 and 2, top level.
INSERT INTO [webpage_proclass] ([class], [classid1], [classid2]) VALUES (N'产品中心', 0, 0);
INSERT INTO [webpage_proclass] ([class], [classid1], [classid2]) VALUES (N'最新产品', 0, 0);
GO

-- The about pages: ids 1 to 4 in the order of help/about.aspx?bs=1..4.
INSERT INTO [help_1] ([title1], [nr], [jianjie], [biaoshi], [lei]) VALUES (N'关于我们', N'<p>关于我们</p>', N'', N'about', 0);
INSERT INTO [help_1] ([title1], [nr], [jianjie], [biaoshi], [lei]) VALUES (N'联系我们', N'<p>联系我们</p>', N'', N'lxwm', 0);
INSERT INTO [help_1] ([title1], [nr], [jianjie], [biaoshi], [lei]) VALUES (N'客户服务', N'<p>客户服务</p>', N'', N'khfw', 0);
INSERT INTO [help_1] ([title1], [nr], [jianjie], [biaoshi], [lei]) VALUES (N'公司简介', N'<p>公司简介</p>', N'<p>公司简介</p>', N'gsjj', 0);
GO
