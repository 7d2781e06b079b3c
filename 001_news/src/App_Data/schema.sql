-- SQLite schema of the news site database (App_Data/news.db), with the administrators' group and the admin member.
CREATE TABLE aClass (
  Classid INTEGER PRIMARY KEY AUTOINCREMENT,
  ClassName TEXT,
  Parentid INT,
  Orderid INT,
  Depth INT,
  Child INT DEFAULT 0,
  LastNode BIT DEFAULT 1,
  BannerUrl TEXT,
  HeadCode TEXT,
  FootCode TEXT,
  CanAdd BIT,
  ImgClass BIT
);

CREATE TABLE Article (
  Articleid INTEGER PRIMARY KEY AUTOINCREMENT,
  Classid INT,
  Title TEXT,
  Content TEXT,
  Summary TEXT,
  Nkey TEXT,
  IndexTop BIT,
  HeadLine BIT,
  HighLight BIT,
  SortTop BIT,
  DateTime DATETIME DEFAULT (datetime('now','localtime')),
  Hits INT DEFAULT 0,
  ImgNews BIT,
  TitleImg TEXT,
  Topicid INT,
  AddUserName TEXT,
  CheckUserName TEXT,
  Source TEXT,
  SourceUrl TEXT,
  Author TEXT,
  AuthorEmail TEXT,
  ReMark BIT,
  RemarkNum INT DEFAULT 0,
  VipNews BIT DEFAULT 0
);

CREATE TABLE Article_nc (
  Articleid INTEGER PRIMARY KEY AUTOINCREMENT,
  Classid INT,
  Title TEXT,
  Content TEXT,
  Summary TEXT,
  Nkey TEXT,
  IndexTop BIT,
  HeadLine BIT,
  HighLight BIT,
  SortTop BIT,
  DateTime DATETIME DEFAULT (datetime('now','localtime')),
  ImgNews BIT,
  TitleImg TEXT,
  Topicid INT,
  AddUserName TEXT,
  Source TEXT,
  SourceUrl TEXT,
  Author TEXT,
  AuthorEmail TEXT,
  ReMark BIT,
  VipNews BIT DEFAULT 0
);

CREATE TABLE Article_temp (
  Articleid INTEGER PRIMARY KEY AUTOINCREMENT,
  Content TEXT,
  DateTime DATETIME DEFAULT (datetime('now','localtime'))
);

CREATE TABLE aBulletin (
  Bulletinid INTEGER PRIMARY KEY AUTOINCREMENT,
  BulletinTitle TEXT,
  BulletinBody TEXT,
  MemberName TEXT,
  AddDate DATETIME DEFAULT (datetime('now','localtime')),
  EndDate DATETIME
);

CREATE TABLE aKey (
  Keyid INTEGER PRIMARY KEY AUTOINCREMENT,
  KeyName TEXT,
  KeyUrl TEXT,
  KeyAlt TEXT
);

CREATE TABLE aLink (
  Linkid INTEGER PRIMARY KEY AUTOINCREMENT,
  LinkName TEXT,
  LinkUrl TEXT,
  LinkRemark TEXT,
  LinkLogo TEXT,
  MemberName TEXT,
  LinkIndex BIT,
  LinkPassed BIT DEFAULT 0
);

CREATE TABLE aPoll (
  Voteid INTEGER PRIMARY KEY AUTOINCREMENT,
  VoteTitle TEXT,
  VoteItems TEXT,
  VoteNum TEXT,
  Multiple BIT,
  inIndex BIT
);

CREATE TABLE aTopic (
  Topicid INTEGER PRIMARY KEY AUTOINCREMENT,
  Topic TEXT,
  DateTime DATETIME DEFAULT (datetime('now','localtime'))
);

CREATE TABLE Groups (
  Groupid INTEGER PRIMARY KEY AUTOINCREMENT,
  GroupName TEXT,
  MemberNum INT DEFAULT 0,
  Article BIT,
  Bulletin BIT,
  Class BIT,
  Member BIT,
  Link BIT,
  Maintain BIT
);

CREATE TABLE GuestBook (
  id INTEGER PRIMARY KEY AUTOINCREMENT,
  Title TEXT,
  UserName TEXT,
  Content TEXT,
  Email TEXT,
  UserIP TEXT
);

CREATE TABLE Logs (
  Logid INTEGER PRIMARY KEY AUTOINCREMENT,
  MemberName TEXT,
  LogContent TEXT,
  DateTime DATETIME DEFAULT (datetime('now','localtime'))
);

CREATE TABLE Member (
  Memberid INTEGER PRIMARY KEY AUTOINCREMENT,
  MemberName TEXT,
  MemberPass TEXT,
  AddNum INT DEFAULT 0,
  Groupid INT DEFAULT 0,
  AddDate DATETIME DEFAULT (datetime('now','localtime')),
  LogTimes INT DEFAULT 0,
  LastLog DATETIME DEFAULT (datetime('now','localtime')),
  Email TEXT,
  HideEmail BIT,
  QQ TEXT,
  ICQ TEXT,
  MSN TEXT,
  Question TEXT,
  Answer TEXT,
  Sex BIT,
  Birthday DATETIME,
  RealName TEXT,
  Country TEXT,
  Province TEXT,
  City TEXT,
  Phone TEXT,
  Address TEXT,
  Postcode TEXT,
  BloodType TEXT,
  Job TEXT,
  Edu TEXT,
  School TEXT,
  Remarks TEXT,
  Photo TEXT,
  Introduction TEXT,
  Vip BIT DEFAULT 0,
  MemberLock BIT DEFAULT 0
);

CREATE TABLE PopMenu (
  Menuid INTEGER PRIMARY KEY AUTOINCREMENT,
  MenuName TEXT,
  Parentid INT,
  Orderid INT,
  MenuUrl TEXT,
  MenuAlt TEXT
);

CREATE TABLE Remark (
  Remarkid INTEGER PRIMARY KEY AUTOINCREMENT,
  Articleid INT,
  MemberName TEXT,
  RemarkBody TEXT,
  Face TEXT,
  IP TEXT,
  DateTime DATETIME DEFAULT (datetime('now','localtime'))
);

INSERT INTO Groups (Groupid, GroupName, MemberNum, Article, Bulletin, Class, Member, Link, Maintain)
  VALUES (1, '系统管理员', 1, 1, 1, 1, 1, 1, 1);

INSERT INTO Member (Memberid, MemberName, MemberPass, Groupid, Email, HideEmail, Question, Answer, Sex, Job, Edu)
  VALUES (1, 'admin', '21232F297A57A5A743894A0E4A801FC3', 1, 'admin@localhost', 0, 'admin', 'admin', 1, '', '');
