-- The command tree of RDS. RDS.db is made from this script: sqlite3 RDS.db < RDS.sql
CREATE TABLE Folder   (ID INTEGER PRIMARY KEY, ParentID INTEGER REFERENCES Folder(ID), Name TEXT NOT NULL, SortOrder INTEGER DEFAULT 0);
CREATE TABLE Protocol (ID INTEGER PRIMARY KEY,            -- TreeNodeTag.IdOpisProtocol
                       FolderID INTEGER REFERENCES Folder(ID), Name TEXT NOT NULL,
                       Kind TEXT DEFAULT 'TXT',           -- ImgTV.BookTxt / BookBin / BookNawiasy
                       PdfFile TEXT,                      -- TreeNodeTag.PlikPDF (NULL => SetPDF(0))
                       SampleSubDir TEXT, SampleExe TEXT, -- TreeNodeTag.SetSample(subDir, exe)
                       Enabled INTEGER DEFAULT 1, SortOrder INTEGER DEFAULT 0);
CREATE TABLE Message  (ID INTEGER PRIMARY KEY,            -- CmdItem.ID_DB / TreeNodeTag.IdMessage
                       ProtocolID INTEGER NOT NULL REFERENCES Protocol(ID),
                       Command TEXT NOT NULL,             -- command code; selects the Request/Response pair
                       Name TEXT, Description TEXT, Kind TEXT DEFAULT 'TXT', -- ImgTV.CmdTxt / CmdBin
                       Enabled INTEGER DEFAULT 1, SortOrder INTEGER DEFAULT 0);

INSERT INTO Folder VALUES (1, NULL, 'Weighing devices', 0);
INSERT INTO Protocol VALUES (1, 1, 'Common text commands', 'TXT', 'CMP.pdf', NULL, NULL, 1, 0);
INSERT INTO Message (ID, ProtocolID, Command, Name, Description, SortOrder) VALUES
 (1, 1, 'SI', 'Weight immediately', 'Weight of the active platform, stable or not', 1),
 (2, 1, 'S', 'Stable weight', 'Weight of the active platform', 2),
 (3, 1, 'T', 'Tare', 'Tare the active platform', 3),
 (4, 1, 'UT', 'Set tare', 'Set the tare value', 4),
 (5, 1, 'OT', 'Get tare', 'Current tare value', 5),
 (6, 1, 'THS', 'Set threshold', 'Set the threshold value', 6),
 (7, 1, 'THG', 'Get threshold', 'Current threshold value', 7),
 (8, 1, 'OMI', 'Working modes', 'List of the available working modes', 8),
 (9, 1, 'OMS', 'Set working mode', 'Set the working mode', 9),
 (10, 1, 'OMG', 'Get working mode', 'Current working mode', 10),
 (11, 1, 'P', 'Set platform', 'Set the active platform', 11),
 (12, 1, 'MP', 'All platforms', 'Weight of all four platforms', 12),
 (13, 1, 'MF', 'Set mass format', 'Display format of mass values', 13),
 (14, 1, 'SN', 'Serial number', 'Serial number of the scale', 14),
 (15, 1, 'BP', 'Beep', 'Sound signal', 15),
 (16, 1, 'C1', 'Continuous output on', 'Weight frames keep coming until C0', 16),
 (17, 1, 'C0', 'Continuous output off', 'Stops the continuous output', 17);
