-- Table of Configuration\RecordTemplate.mdb, the template of the Data and AWE record files.
CREATE TABLE Message ([TimeStamp] TEXT(30), MsgGroup TEXT(10), MsgId TEXT(10), DevId TEXT(10), Data TEXT(50), StringId TEXT(10), Sender TEXT(20));
