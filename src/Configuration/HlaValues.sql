-- Tables of Configuration\HlaValues.mdb, the template of the string high/low/average record files.
CREATE TABLE StringVoltageHla ([TimeStamp] TEXT(30), StrNum TEXT(10), High TEXT(10), Average TEXT(10), Low TEXT(10));
CREATE TABLE StringTempHla ([TimeStamp] TEXT(30), StrNum TEXT(10), High TEXT(10), Average TEXT(10), Low TEXT(10));
