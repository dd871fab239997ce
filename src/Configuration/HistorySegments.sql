-- Tables of Configuration\HistorySegments.mdb: the segments (value ranges) of a pack's history,
-- one row each. A pack reports one 32-bit count for each segment, in ID order, the current
-- segments first, then power, temperature and voltage.
CREATE TABLE Power (ID INTEGER, Segment TEXT(20));
INSERT INTO Power (ID, Segment) VALUES (1, '0 ~ 10 kW');
INSERT INTO Power (ID, Segment) VALUES (2, '10 ~ 20 kW');
INSERT INTO Power (ID, Segment) VALUES (3, '20 ~ 30 kW');
INSERT INTO Power (ID, Segment) VALUES (4, '30 ~ 40 kW');
INSERT INTO Power (ID, Segment) VALUES (5, '40 ~ 50 kW');
INSERT INTO Power (ID, Segment) VALUES (6, '> 50 kW');
CREATE TABLE Voltage (ID INTEGER, Segment TEXT(20));
INSERT INTO Voltage (ID, Segment) VALUES (1, '< 2.8 V');
INSERT INTO Voltage (ID, Segment) VALUES (2, '2.8 ~ 3.0 V');
INSERT INTO Voltage (ID, Segment) VALUES (3, '3.0 ~ 3.2 V');
INSERT INTO Voltage (ID, Segment) VALUES (4, '3.2 ~ 3.4 V');
INSERT INTO Voltage (ID, Segment) VALUES (5, '3.4 ~ 3.6 V');
INSERT INTO Voltage (ID, Segment) VALUES (6, '> 3.6 V');
CREATE TABLE Temperature (ID INTEGER, Segment TEXT(20));
INSERT INTO Temperature (ID, Segment) VALUES (1, '< 0 degC');
INSERT INTO Temperature (ID, Segment) VALUES (2, '0 ~ 10 degC');
INSERT INTO Temperature (ID, Segment) VALUES (3, '10 ~ 20 degC');
INSERT INTO Temperature (ID, Segment) VALUES (4, '20 ~ 30 degC');
INSERT INTO Temperature (ID, Segment) VALUES (5, '30 ~ 40 degC');
INSERT INTO Temperature (ID, Segment) VALUES (6, '40 ~ 50 degC');
INSERT INTO Temperature (ID, Segment) VALUES (7, '> 50 degC');
CREATE TABLE CurrentX (ID INTEGER, Segment TEXT(20));
INSERT INTO CurrentX (ID, Segment) VALUES (1, '< -150 A');
INSERT INTO CurrentX (ID, Segment) VALUES (2, '-150 ~ -100 A');
INSERT INTO CurrentX (ID, Segment) VALUES (3, '-100 ~ -50 A');
INSERT INTO CurrentX (ID, Segment) VALUES (4, '-50 ~ -10 A');
INSERT INTO CurrentX (ID, Segment) VALUES (5, '-10 ~ 10 A');
INSERT INTO CurrentX (ID, Segment) VALUES (6, '10 ~ 50 A');
INSERT INTO CurrentX (ID, Segment) VALUES (7, '50 ~ 100 A');
INSERT INTO CurrentX (ID, Segment) VALUES (8, '100 ~ 150 A');
INSERT INTO CurrentX (ID, Segment) VALUES (9, '> 150 A');
