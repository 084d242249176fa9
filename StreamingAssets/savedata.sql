-- python3 -c "import sqlite3,os;f='StreamingAssets/savedata.db';os.path.exists(f) and os.remove(f);sqlite3.connect(f).executescript(open('StreamingAssets/savedata.sql').read())"
-- New-player save template, copied to <persistent>/hero/savedata.db on the first start (which then gives hero 1 into the first free Team slot).
-- Team has one slot per PreparePanel grid slot (4). LoginDate "0" makes the first Login a new day. UID "0" means none yet.
BEGIN;
CREATE TABLE Pub(ID INTEGER, refreshTime TEXT, BuyTime INTEGER);
CREATE TABLE Hero(ID INTEGER, Lv INTEGER, Star INTEGER);
CREATE TABLE CoinFactory(ID INTEGER, CoinSavings INTEGER, LastTimeOnline TEXT, UpLvTime TEXT);
CREATE TABLE Account(Coin INTEGER, Diamond INTEGER, NickName TEXT, LoginDate TEXT, Lead TEXT, Team TEXT, RobCount INTEGER, RobAI INTEGER, Rank TEXT, TopRank INTEGER, UnlockRob INTEGER, UID TEXT);
INSERT INTO Account VALUES(1000,0,'0','0','0,0,0','0,0,0,0',5,1,'1,0',1,0,'0');
CREATE TABLE Train(Lv INTEGER, HeroID INTEGER, TrainTime TEXT, UpdateTime TEXT, TargetLv INTEGER);
INSERT INTO Train VALUES(1,0,'0','0',0);
CREATE TABLE Level(ID INTEGER, Star INTEGER);
CREATE TABLE LevelStarReward(ID INTEGER, Stat TEXT);
CREATE TABLE Castle(ID INTEGER, Lv INTEGER);
INSERT INTO Castle VALUES(1,1),(2,1),(3,1);
CREATE TABLE PayStrList(OrderIDStr TEXT, PropID TEXT, Count INTEGER);
COMMIT;
