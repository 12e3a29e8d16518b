/*
 * Declares the shared vocabulary of the program: enums, small interfaces, delegates and two
 * interop structs for PUE7 database and synchronizer requests, the Y2, THB and THBR messaging
 * layers, logging, streams, Windows services and Win32 calls. Nothing here runs. Every member
 * carries an explicit number, so its number, not its place in the list, is the value, and changing
 * a number changes what any stored or sent value means. Several enums repeat another enum's
 * numbers under other names, such as OperationDB and TableAction, or TablesForRead and TableID, so
 * a cast maps member to member. Others reuse names with different numbers, such as the two Unit
 * enums, or Pue7Mode and EMode, and must be mapped by name.
 */
namespace Rendatro.Devices.PUE7.Database {
    using System;

    /// <summary>
    /// Each request returns a DatabaseContext. The table parameter's type decides which tables a
    /// call accepts: Count and the two Read methods take TablesForRead, while every call that
    /// changes data takes TablesReadWrite. The compiler therefore rejects a write to a read-only
    /// table such as Weights (0) or RaportySQC (71).
    /// </summary>
    public interface IDatabaseRequest {
        /// <summary>
        /// Add and Replace each have two overloads, one taking the record already encoded as a
        /// Base64 string and one taking a SequentialSerializer. The implementer decides how the
        /// serializer becomes the record.
        /// </summary>
        DatabaseContext Add(TablesReadWrite table, string recordBase64, int timeout);
        DatabaseContext Add(TablesReadWrite table, Rendatro.Streaming.SequentialSerializer dataRecord, int timeout);
        DatabaseContext Count(TablesForRead table, int timeout);
        DatabaseContext DeleteByID(TablesReadWrite table, int id, int timeout);
        DatabaseContext DeleteByPosition(TablesReadWrite table, int position, int timeout);
        DatabaseContext Erase(TablesReadWrite table, int timeout);
        DatabaseContext ReadByID(TablesForRead table, int id, int timeout);
        DatabaseContext ReadByPosition(TablesForRead table, int position, int timeout);
        DatabaseContext Replace(TablesReadWrite table, string recordBase64, int timeout);
        DatabaseContext Replace(TablesReadWrite table, Rendatro.Streaming.SequentialSerializer dataRecord, int timeout);
        /// <summary>
        /// Update takes no record, only the table and a timeout.
        /// </summary>
        DatabaseContext Update(TablesReadWrite table, int timeout);
    }

    /// <summary>
    /// The numbers equal TableAction's member by member. For example, cmdDeleteByPosition is 1 like
    /// DeleteByIndex, cmdCount is 6 like RecordCount, and cmdUpdate is 8 like SaveChanges, so a
    /// cast between the two keeps the meaning.
    /// </summary>
    public enum OperationDB : int {

        cmdAdd = 0,

        cmdDeleteByPosition = 1,

        cmdDeleteByID = 2,

        cmdReadByPosition = 3,

        cmdReadByID = 4,

        cmdReplace = 5,

        cmdCount = 6,

        cmdErase = 7,

        cmdUpdate = 8,
    }

    /// <summary>
    /// The numbers equal those of TableID for every shared table, including 70 for
    /// TabletkarkaKontrola. The members are not in numeric order; 17 and 18 come first, so order
    /// tells nothing.
    /// </summary>
    public enum TablesForRead : byte {

        MassStandards = (byte)(17),

        Tasks = (byte)(18),

        Weights = (byte)(0),

        KTP_Controls = (byte)(1),

        KTP_Average_Tares = (byte)(2),

        RaportyKomparacji = (byte)(3),

        dbGestosci = (byte)(4),

        dbEnvironmentCircs = (byte)(5),

        dbRaportySuszenia = (byte)(6),

        dbMikroWazenia = (byte)(7),

        RaportyReceptur = (byte)(8),

        KalibracjePipet = (byte)(9),

        TabletkarkaKontrola = (byte)(70),

        /// <summary>
        /// TableID has no member for 71 or 72. A cast of these two values to TableID gives an
        /// unnamed value.
        /// </summary>
        RaportySQC = (byte)(71),

        LogiCFR = (byte)(72),

        Goods = (byte)(10),

        Operators = (byte)(11),

        Labels = (byte)(12),

        Packages = (byte)(13),

        Contractors = (byte)(14),

        StockRooms = (byte)(15),

        UniversalVariables = (byte)(16),

        ProgramySuszenia = (byte)(19),

        Receptury = (byte)(20),

        Pipety = (byte)(21),

        WazRoznSerie = (byte)(22),
    }

    /// <summary>
    /// A subset of TablesForRead, holding the tables numbered 10 to 22 with the same numbers.
    /// Casting one of its values to TablesForRead always gives the member of the same name.
    /// </summary>
    public enum TablesReadWrite : byte {

        MassStandards = (byte)(17),

        Tasks = (byte)(18),

        Goods = (byte)(10),

        Operators = (byte)(11),

        Labels = (byte)(12),

        Packages = (byte)(13),

        Contractors = (byte)(14),

        StockRooms = (byte)(15),

        UniversalVariables = (byte)(16),

        ProgramySuszenia = (byte)(19),

        Receptury = (byte)(20),

        Pipety = (byte)(21),

        WazRoznSerie = (byte)(22),
    }

    /// <summary>
    /// These numbers differ from Rendatro.Messaging.Y2.DB.Unit (for example, 3 is oz here and mg
    /// there), so the two enums are not interchangeable.
    /// </summary>
    public enum Unit : byte {

        g = (byte)(0),

        kg = (byte)(1),

        lb = (byte)(2),

        /// <summary>
        /// Per the summary above, 3 here is oz. Only g, kg and lb (0 to 2) and the values 252 to
        /// 255 agree with the Y2 Unit.
        /// </summary>
        oz = (byte)(3),

        ct = (byte)(4),

        N = (byte)(5),

        ml = (byte)(252),

        pcs = (byte)(253),

        proc = (byte)(254),

        NoUnit = (byte)(255),
    }

    /// <summary>
    /// Extended KTP control status: the low bits are those of EStatusKontroliKTP, so the one-byte
    /// status casts into it unchanged.
    /// </summary>
    public enum EStatusKontroliKTPEx : uint {
        /// <summary>
        /// This enum has no Flags attribute, so a combined status such as ErrorT1 | ErrorAvg = 5
        /// prints as "5" from ToString. The byte EStatusKontroliKTP, which has Flags, prints it as
        /// "ErrorT1, ErrorAvg".
        /// </summary>
        OK = 0,
        ErrorT1 = 1,
        ErrorT2 = 2,
        ErrorAvg = 4,
        ErrorInterrupted = 8,
    }
    /// <summary>
    /// Class of a mass standard, as read from its record byte.
    /// </summary>
    public enum EKlasaWzorca : byte {
        /// <summary>
        /// Unset is 0, the value a new field of this type holds before anything is assigned.
        /// </summary>
        Unset = 0,
    }
    /// <summary>
    /// Comparator method, as read from its record byte.
    /// </summary>
    public enum EKomparatorMetoda : byte {
    }
    /// <summary>
    /// Comparison status, as read from its record byte.
    /// </summary>
    public enum EStatusKomparacji : byte {
    }
    /// <summary>
    /// DbResponseState as a database response reports it, plus EX_NULL for no response, as
    /// SynchResponseState extends ResponseState.
    /// </summary>
    public enum DatabaseResponseState : int {
        /// <summary>
        /// OK and -1 to -5 are database results. -100 to -103 are the generic command codes shared
        /// with ResponseState.
        /// </summary>
        OK = 0,
        DBaseRecordNotExists = -1,
        DBaseRecordExists = -2,
        DBaseCommandCanNotBeExecutedOnThisTypeOfDatabase = -3,
        DBaseRecordMayNotHaveIdEqualToZero = -4,
        DBaseRecordIsNoLongerInDatabase = -5,
        CommandUnrecognized = -100,
        ToFewParameters = -101,
        InvalidParameter = -102,
        CommandCanNotBeExecuted = -103,
        /// <summary>
        /// EX_NULL (-9876) has the same number in SynchResponseState and ResponseState, so no
        /// response reads the same in all three.
        /// </summary>
        EX_NULL = -9876,
    }
}

namespace Rendatro.Devices.PUE7 {

    /// <summary>
    /// Command group in the first field of a PUE7 frame; the values are those of Y2MessageSubclass.
    /// </summary>
    public enum CommandGroup : int {
        /// <summary>
        /// No member has 1; Y2MessageSubclass has no 1 either.
        /// </summary>
        Basic = 0,
        Database = 2,
        Sync = 3,
    }
}

namespace Rendatro.Devices.PUE7.Synchronizer {
    using System;

    /// <summary>
    /// Flags enum: TrwaKontrola | TrwaTarowanie = 3 means control and taring both in progress.
    /// Cisza (0) is the absence of both, so test for it with equality. HasFlag(Cisza) is true for
    /// every value.
    /// </summary>
    [Flags()]
    public enum E3YStatusModuKTP : int {

        Cisza = 0,

        TrwaKontrola = 1,

        TrwaTarowanie = 2,
    }

    /// <summary>
    /// Values 2, 4 and 8 are separate bits; no member uses bit value 1. EPostoj is 0, so only
    /// equality finds it; HasFlag(EPostoj) is true for any state.
    /// </summary>
    [Flags()]
    public enum ESQCState : int {

        EPostoj = 0,

        EWazenie = 2,

        ETarowanie = 4,

        EPosumowanie = 8,
    }

    /// <summary>
    /// Each call returns a SynchContext. SynchCommand numbers these operations, but in a different
    /// order from the one declared here.
    /// </summary>
    public interface ISynchRequest {
        SynchContext GetScaleInfo(int timeout);
        SynchContext GetStatus(int timeout);
        /// <summary>
        /// SetGoods takes the goods ID with a lower and an upper threshold as doubles.
        /// </summary>
        SynchContext SetGoods(uint id, double thresholdMin, double thresholdMax, int timeout);
        SynchContext SetOrder(uint id, int timeout);
        /// <summary>
        /// The display time is an unsigned count of milliseconds, separate from the request
        /// timeout.
        /// </summary>
        SynchContext SendMessage(string text, uint millisecondsShow, int timeout);
        SynchContext SetTime(DateTime value, int timeout);
    }

    /// <summary>
    /// The numbers differ from Rendatro.Messaging.Y2.DB.EMode from 5 upward. None is 255 in both.
    /// </summary>
    public enum Pue7Mode : byte {

        /// <summary>
        /// Values 0 to 4 equal EMode's. From 5 up the numbers part: 5 here is VibrDosage but
        /// EModReceptury in EMode, and EModReceptury here is 7, so a mode byte must be mapped by
        /// name.
        /// </summary>
        Weights = (byte)(0),

        PCS = (byte)(1),

        Deviation = (byte)(2),

        KTP = (byte)(3),

        Comparer = (byte)(4),

        VibrDosage = (byte)(5),

        EModSamochodowka = (byte)(6),

        EModReceptury = (byte)(7),

        EModWazenieZwierzat = (byte)(8),

        EModTabletkarka = (byte)(9),

        EModGestosc = (byte)(10),

        Statystyka = (byte)(11),

        Dowazanie = (byte)(12),

        Dozowanie = (byte)(13),

        KalibracjaPipet = (byte)(14),

        WazenieRoznicowe = (byte)(15),

        Suszenie = (byte)(16),

        EModSQC = (byte)(17),

        None = (byte)(255),
    }

    /// <summary>
    /// GetScaleInfo (0) and GetStatus (1) follow ISynchRequest's order, but SetTime is 2 here while
    /// it is the last method there.
    /// </summary>
    public enum SynchCommand : int {

        GetScaleInfo = 0,

        GetStatus = 1,

        SetTime = 2,

        SetOrder = 3,

        SendMessage = 4,

        SetGoods = 5,
    }

    /// <summary>
    /// A copy of Rendatro.Streaming.ResponseState with RECORD_NOT_EXIST (-1) added. Changing a
    /// shared value here without changing it there makes the two disagree.
    /// </summary>
    public enum SynchResponseState : int {

        /// <summary>
        /// RECORD_NOT_EXIST (-1) is the only value ResponseState lacks. A cast of -1 to
        /// ResponseState gives an unnamed value.
        /// </summary>
        RECORD_NOT_EXIST = -1,

        STD_STAT_OK = 0,

        STD_UNKNOWN_COMMAND = -100,

        STD_TOO_FEW_PARAMETERS = -101,

        STD_BAD_PARAMETER = -102,

        STD_CMD_CANNOT_EXECUTE = -103,

        EX_NULL = -9876,
    }

    /// <summary>
    /// The values are single bits from 1 to 32 with None as 0, but there is no Flags attribute, so
    /// a combined value such as 3 has no name when printed.
    /// </summary>
    public enum WSState : byte {

        None = 0,

        Postoj = 1,

        PolozTare = 2,

        PolozProbke = 4,

        OczekiwanieWstepne = 8,

        Suszenie = 16,

        Podsumowanie = 32,
    }
}
namespace Rendatro.Dynamic {
    using System;

    /// <summary>
    /// With params, a caller can pass the arguments inline or as one object array. The call returns
    /// an object, or null for a method with no result.
    /// </summary>
    public delegate object InvokeDelegate(object target, params object[] parameters);
}

namespace Rendatro.Logging {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The numbers coincide with System.Diagnostics.TraceEventType, with Debugging where that enum
    /// has Verbose, so a cast between them keeps each member. Values 32 to 128 are unused.
    /// </summary>
    [Flags()]
    public enum LogEventType : int {

        Critical = 1,

        Error = 2,

        Warning = 4,

        Information = 8,

        Debugging = 16,

        /// <summary>
        /// EditorBrowsable Advanced hides Start and the activity values below from IntelliSense by
        /// default. They remain usable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Start = 256,

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Stop = 512,

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Suspend = 1024,

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Resume = 2048,

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Transfer = 4096,
    }
}
namespace Rendatro.Messaging {
    
    /// <summary>
    /// Created (0) is the default of a new field. CompletedSuccessfully is one of four end states,
    /// alongside Canceled, Faulted and TimedOut.
    /// </summary>
    public enum ExchangingStatus : int {
        Created = 0,
        WaitingForCompletion = 1,
        CompletedSuccessfully = 2,
        Canceled = 3,
        Faulted = 4,
        TimedOut = 5,
    }
}

namespace Rendatro.Messaging.Core {
    using System;

    /// <summary>
    /// NoError is 0. The other five values each name one way an envelope buffer can fail.
    /// </summary>
    public enum EnvelopeBufferErrors : int {
        NoError = 0,
        PrzekroczonoMaxRozmiarBufora = 1,
        BrakDefinicjiKoncaRamki = 2,
        ZnacznikiRamkiSaNiepoprawne = 3,
        FrameMessageEmpty = 4,
        RamkaJestUszkodzona = 5,
    }
    /// <summary>
    /// Generic callback that hands over one message of the chosen message type.
    /// </summary>
    public delegate void MessageTransfer<TMessage>(TMessage message);
}

namespace Rendatro.Messaging.THB {
    using System;

    /// <summary>
    /// These names also appear in ThbrMessageID but with other numbers: GetWartosciCzujnikow is 0
    /// here and 10 there, so THB and THBR IDs cannot be cast into each other.
    /// </summary>
    public enum ThbMessageID : int {
        GetWartosciCzujnikow = 0,
        GetKalibracja = 1,
        SetKalibracja = 2,
    }
    /// <summary>
    /// Passes the sent ThbMessage together with its parsed response.
    /// </summary>
    public delegate void ThbReceivedMessageDelegate<TResult>(ThbMessage message, TResult response);
}

namespace Rendatro.Messaging.THBR {
    using System;

    /// <summary>
    /// Each command is a string of numeric fields separated by tab characters. Most have two
    /// fields. The pump and flash-write commands have three, and share their first two fields with
    /// the third as the action.
    /// </summary>
    public static class ThbrCommands {
        public const string GetPoziomBaterii = "0\t1";

        public const string GetZegarRTC = "2\t4";

        public const string SetZegarRTC = "2\t3";

        public const string GetZegarStatus = "2\t5";

        public const string GetIdentyfikacja = "3\t0";

        public const string GetWersjaProgramu = "3\t1";

        public const string SetRestartModulu = "3\t2";

        public const string GetKalibracjaLoad = "4\t0";

        public const string GetKalibracja = "4\t1";

        public const string SetKalibracja = "4\t2";

        public const string GetWartosciCzujnikow = "5\t0";

        public const string GetConfig = "5\t1";

        public const string SetConfig = "5\t2";

        public const string SetConfigDefault = "5\t3";

        /// <summary>
        /// GetPompkaStatus, SetPompkaON and SetPompkaOFF differ only in the last field, 0, 1 or 2.
        /// </summary>
        public const string GetPompkaStatus = "5\t4\t0";

        public const string SetPompkaON = "5\t4\t1";

        public const string SetPompkaOFF = "5\t4\t2";

        public const string SetFlashWritableOFF = "5\t5\t0";

        public const string SetFlashWritableON = "5\t5\t1";

        public const string GetDeviceState = "5\t6";

        public const string GetFlashByID = "6\t1";

        public const string GetFlashByDate = "6\t2";

        public const string GetFlashNext = "6\t3";

        public const string GetFlashPrevious = "6\t4";

        public const string SetFlashClearOlder = "6\t5";

        public const string SetFlashFormat = "6\t6";

        public const string GetFlashOldest = "6\t7";

        public const string GetFlashNewest = "6\t8";

        public const string GetFlashCount = "6\t9";
    }

    /// <summary>
    /// Negative marks an uncalibrated device. 0 is idle, and 1 to 3 are the active sensor and
    /// offset operations.
    /// </summary>
    public enum ThbrDeviceState : int {
        THB_STATE_NOT_CALIBRATED = -1,
        THB_STATE_IDLE = 0,
        THB_STATE_READ_SENSOR = 1,
        THB_STATE_READ_OFFSET = 2,
        THB_STATE_WRITE_OFFSET = 3,
    }

    /// <summary>
    /// Numbered 0 to 28 in the order of ThbrCommands, except GetDeviceState. It sits between
    /// SetFlashWritableON and GetFlashByID there but is last here as 28, so an ID must be paired
    /// with its command string by name, not position.
    /// </summary>
    public enum ThbrMessageID : int {
        GetPoziomBaterii = 0,
        GetZegarRTC = 1,
        SetZegarRTC = 2,
        GetZegarStatus = 3,
        GetIdentyfikacja = 4,
        GetWersjaProgramu = 5,
        SetRestartModulu = 6,
        GetKalibracjaLoad = 7,
        GetKalibracja = 8,
        SetKalibracja = 9,
        GetWartosciCzujnikow = 10,
        GetConfig = 11,
        SetConfig = 12,
        SetConfigDefault = 13,
        GetPompkaStatus = 14,
        SetPompkaON = 15,
        SetPompkaOFF = 16,
        SetFlashWritableOFF = 17,
        SetFlashWritableON = 18,
        GetFlashByID = 19,
        GetFlashByDate = 20,
        GetFlashNext = 21,
        GetFlashPrevious = 22,
        SetFlashClearOlder = 23,
        SetFlashFormat = 24,
        GetFlashOldest = 25,
        GetFlashNewest = 26,
        GetFlashCount = 27,
        GetDeviceState = 28,
    }
    /// <summary>
    /// Passes the ThbrMessage that was sent together with its parsed response.
    /// </summary>
    public delegate void ThbrReceivedMessage<TResult>(ThbrMessage message, TResult response);
}

namespace Rendatro.Messaging.Y2 {
    using System;

    /// <summary>
    /// Reports the ManagedStream a transfer used together with its TransferCompletion result.
    /// </summary>
    public delegate void TransferCompletionDelegate(Rendatro.Streams.ManagedStream stream, TransferCompletion result);
    public enum TransferDirection : int {
        Download = 0,
        Upload = 1,
    }
    public delegate void TransferProgressDelegate(Rendatro.Streams.ManagedStream stream, ProgressInfo progress);
    /// <summary>
    /// Same numbers as CommandGroup. No class uses 1.
    /// </summary>
    public enum Y2MessageSubclass : int {
        BasicClass = 0,
        DatabaseClass = 2,
        SyncClass = 3,
    }
}

namespace Rendatro.Messaging.Y2.DB {
    using System;
    using System.IO;

    /// <summary>
    /// Values -100 to -103 equal the STD_* codes of Rendatro.Streaming.ResponseState. -1 to -5 are
    /// specific to the database.
    /// </summary>
    public enum DbResponseState : int {
        OK = 0,
        DBaseRecordNotExists = -1,
        DBaseRecordExists = -2,
        DBaseCommandCanNotBeExecutedOnThisTypeOfDatabase = -3,
        DBaseRecordMayNotHaveIdEqualToZero = -4,
        DBaseRecordIsNoLongerInDatabase = -5,
        /// <summary>
        /// These four codes match the STD_* values of ResponseState. Casting the integer of one to
        /// the other keeps the meaning.
        /// </summary>
        CommandUnrecognized = -100,
        ToFewParameters = -101,
        InvalidParameter = -102,
        CommandCanNotBeExecuted = -103,
    }

    /// <summary>
    /// The three density methods use 0 to 2.
    /// </summary>
    public enum EDensityMethod : byte {
        SOLID = 0,
        FLUID = 1,
        AIR = 2,
    }

    /// <summary>
    /// The Y2 Unit holds the same three units as 129 to 131, exactly 129 higher: GNaL 2 becomes
    /// 131.
    /// </summary>
    public enum EDensityUnit : byte {
        GNaCm3 = 0,
        KgNaM3 = 1,
        GNaL = 2,
    }

    public enum EFluid : byte {
        WATER = 0,
        ALCOHOL = 1,
        OTHER = 2,
    }

    public enum ELandrynki : byte {
        None = 0,
        Min = 1,
        Ok = 2,
        Max = 3,
    }

    public enum ELanguage : byte {
        Polski = 0,
        Angielski = 1,
        Niemiecki = 2,
        Francuski = 3,
        Hiszpanski = 4,
        Koreanski = 5,
        Turecki = 6,
        Chinski = 7,
        Wloski = 8,
        Czeski = 9,
        Rumunski = 10,
    }

    public enum EMicroWeightStatus : byte {
        None = 0,
        OtwarcieKomory = 1,
        ZamkniecieKomory = 2,
    }

    /// <summary>
    /// Values 0 to 4 match Pue7Mode. From 5 on the numbering differs, and this enum has no entries
    /// for SQC, car weighing or vibration dosage.
    /// </summary>
    public enum EMode : byte {
        EModWazenie = 0,
        EModLiczenieSztuk = 1,
        EModOdchylki = 2,
        EModKTP = 3,
        EModKomparator = 4,
        EModReceptury = 5,
        EModWazenieZwierzat = 6,
        EModTabletkarka = 7,
        EModGestosc = 8,
        EModStatystyka = 9,
        EModDowazanie = 10,
        EModDozowanie = 11,
        EModKalibracjaPipet = 12,
        EModWazenieRoznicowe = 13,
        EModSuszenie = 14,
        None = 255,
    }

    /// <summary>
    /// The ordinary levels rise from Gosc (0) to Admin (3). The special accounts sit apart at 252
    /// to 255, so a comparison such as "at least Admin" also admits Service, Supervisor,
    /// GodNoPermission and God.
    /// </summary>
    public enum EPermission : byte {
        Gosc = 0,
        Oper = 1,
        OperZaawans = 2,
        Admin = 3,
        Service = 252,
        Supervisor = 253,
        GodNoPermission = 254,
        God = 255,
    }

    public enum EPipetteControlResult : byte {
        EProgress = 0,
        ENegative = 1,
        EPositive = 2,
    }

    public enum EPipetteTyp : byte {
        None = 0,
        A = 1,
        D1 = 2,
        D2 = 3,
    }

    public enum EStatusKontrolaTabl : byte {
        EUnfinished = 0,
        EUserInterrupted = 1,
        EFinished = 2,
        InProgress = 3,
    }

    /// <summary>
    /// Flags in one byte. A failed control can carry several bits, for example 5 = ErrorT1 |
    /// ErrorAvg, and OK (0) means no bit set. The uint EStatusKontroliKTPEx keeps these bits.
    /// </summary>
    [Flags()]
    public enum EStatusKontroliKTP : byte {
        OK = 0,
        ErrorT1 = 1,
        ErrorT2 = 2,
        ErrorAvg = 4,
        ErrorInterrupted = 8,
    }

    public enum EStatusReceptury : byte {
        None = 0,
        InProcess = 1,
        OK = 2,
        Incorrect = 3,
        Interrupted = 4,
        Unsaved = 5,
        Saved = 6,
    }

    public enum EStatusWypoziomowania : byte {
        None = 0,
        No = 1,
        Yes = 2,
    }

    public enum ETypKontroliKTP : byte {
        NieniszczSredniaTara = 0,
        NieniszczPustePelne = 1,
        NiszczPelnePuste = 2,
        NiszczPustePelne = 3,
    }

    /// <summary>
    /// 1 is ml here, but ml is 252 in both Unit enums, so a KTP unit byte needs mapping by name.
    /// </summary>
    public enum EUnitKTP : byte {
        g = 0,
        ml = 1,
    }

    public enum EVolumeType : byte {
        EConst = 0,
        EVariable = 1,
    }

    public enum EWSKontrolaMasyPoczatkowej : byte {
        Brak = 0,
        Opcjonalnie = 1,
        Koniecznie = 2,
    }

    public enum EWSProfilTyp : byte {
        EStandard = 0,
        ELagodny = 1,
        ESzybki = 2,
        ESchodkowy = 3,
    }

    public enum EWSSposobZakonczenia : byte {
        EAutomatyczne1 = 0,
        EAutomatyczne2 = 1,
        EAutomatyczne3 = 2,
        EAutomatyczne4 = 3,
        EAutomatyczne5 = 4,
        ECzasowe = 5,
        EReczne = 6,
        EDefiniowane1 = 7,
        EDefiniowane2 = 8,
        ETest = 9,
    }

    public enum EWSStatus : byte {
        None = 0,
        InProcess = 1,
        Finished = 2,
        Interrupted = 3,
    }

    /// <summary>
    /// The Y2 Unit holds these percent units as 247 to 251, but not at a fixed offset: procM 1
    /// becomes 249 and procFP 4 becomes 247.
    /// </summary>
    public enum EWsUnit : byte {
        g = 0,
        procM = 1,
        procD = 2,
        procR = 3,
        procFP = 4,
        procFB = 5,
    }

    /// <summary>
    /// Bits 0 to 14 are three alarms each (under min, above max, drift) for five readings in turn:
    /// IST1 and IST2 temperature, ISH humidity, THB temperature and THB humidity. Bits 27 to 30 are
    /// sensor errors. Bits 15 to 26 are unused.
    /// </summary>
    [Flags()]
    public enum EnvAlerts : uint {
        ENV_OK = 0,
        ENV_IST1_TEMP_UNDER_MIN = 1,
        ENV_IST1_TEMP_ABOVE_MAX = 2,
        ENV_IST1_TEMP_DRIFT = 4,
        ENV_IST2_TEMP_UNDER_MIN = 8,
        ENV_IST2_TEMP_ABOVE_MAX = 16,
        ENV_IST2_TEMP_DRIFT = 32,
        ENV_ISH_HUM_UNDER_MIN = 64,
        ENV_ISH_HUM_ABOVE_MAX = 128,
        ENV_ISH_HUM_DRIFT = 256,
        ENV_THB_TEMP_UNDER_MIN = 512,
        ENV_THB_TEMP_ABOVE_MAX = 1024,
        ENV_THB_TEMP_DRIFT = 2048,
        ENV_THB_HUM_UNDER_MIN = 4096,
        ENV_THB_HUM_ABOVE_MAX = 8192,
        ENV_THB_HUM_DRIFT = 16384,
        /// <summary>
        /// ENV_ISH_ERROR is 2^27 (134217728). The three errors below take bits 28, 29 and 30.
        /// </summary>
        ENV_ISH_ERROR = 134217728,
        ENV_IST1_ERROR = 268435456,
        ENV_IST2_ERROR = 536870912,
        ENV_THB_ERROR = 1073741824,
        /// <summary>
        /// Union of all nine temperature bits (3647) and the IST1, IST2 and THB error bits
        /// (1879048192): 3647 + 1879048192 = 1879051839. Test with (value &amp; ENV_TEMP_ALERT) !=
        /// 0.
        /// </summary>
        ENV_TEMP_ALERT = 1879051839,
        /// <summary>
        /// Union of the six humidity bits (29120) with ISH_ERROR and THB_ERROR (1207959552), giving
        /// 1207988672. THB_ERROR is in both this mask and the temperature one.
        /// </summary>
        ENV_HIGRO_ALERT = 1207988672,
        /// <summary>
        /// 1563 = 1 + 2 + 8 + 16 + 512 + 1024: the under-min and above-max bits of IST1, IST2 and
        /// THB temperature, without drift or errors.
        /// </summary>
        ENV_TEMP_BEYOND_RANGE = 1563,
        /// <summary>
        /// 12480 = 64 + 128 + 4096 + 8192: the under-min and above-max bits of ISH and THB humidity
        /// only.
        /// </summary>
        ENV_HIGRO_BEYOND_RANGE = 12480,
    }

    /// <summary>
    /// The default version of 0 comes from the declaration the call binds to. A call through this
    /// interface gets 0 whatever default an implementing class declares.
    /// </summary>
    public interface IReadableRecord {
        void RecordDeserialize(System.IO.BinaryReader reader, int version = 0);
    }
    /// <summary>
    /// Any writable record is also readable, so a record that can be serialized can always be
    /// deserialized too.
    /// </summary>
    public interface IWritableRecord :Rendatro.Messaging.Y2.DB.IReadableRecord {
        void RecordSerialize(System.IO.BinaryWriter writer, int version = 0);
    }
    /// <summary>
    /// AddRecord and ClearTable accept every TableID, read-only tables included. GetRecords accepts
    /// only the writable tables numbered 10 to 22.
    /// </summary>
    public interface IY2DatabaseAccess {
        void AddRecord(TableID id,System.IO.BinaryReader reader, int version);
        void ClearTable(TableID id);
        IWritableRecord[] GetRecords(TableWritableID id);
    }
    /// <summary>
    /// Same numbers as OperationDB, member by member: ReadByIndex 3 matches cmdReadByPosition, and
    /// DeleteAll 7 matches cmdErase.
    /// </summary>
    public enum TableAction : int {
        Add = 0,
        DeleteByIndex = 1,
        DeleteByID = 2,
        ReadByIndex = 3,
        ReadByID = 4,
        Replace = 5,
        RecordCount = 6,
        DeleteAll = 7,
        SaveChanges = 8,
    }
    /// <summary>
    /// Table numbers shared with TablesForRead. Besides 0 to 22 only 70 is used. The later entries
    /// are in numeric order, so 70 is the out-of-order value.
    /// </summary>
    public enum TableID : int {
        Wazenia = 0,
        KontroleKTP = 1,
        SrednieTary = 2,
        RaportyKomparacji = 3,
        RaportyGestosci = 4,
        WarunkiSrodowiskowe = 5,
        RaportySuszenia = 6,
        MikroWazenia = 7,
        RaportyReceptur = 8,
        KalibracjePipet = 9,
        TabletkarkaKontrola = 70,
        Asortyment = 10,
        Operatorzy = 11,
        Etykiety = 12,
        Opakowania = 13,
        Kontrahenci = 14,
        Magazyny = 15,
        ZmienneUniversalne = 16,
        WzorceKomparacji = 17,
        ZadaniaKomparatora = 18,
        ProgramySuszenia = 19,
        Receptury = 20,
        Pipety = 21,
        WazRoznSerie = 22,
    }
    /// <summary>
    /// Same numbers 10 to 22 as TablesReadWrite and the upper part of TableID. A cast to TableID
    /// keeps the table.
    /// </summary>
    public enum TableWritableID : int {
        Asortyment = 10,
        Operatorzy = 11,
        Etykiety = 12,
        Opakowania = 13,
        Kontrahenci = 14,
        Magazyny = 15,
        ZmienneUniversalne = 16,
        WzorceKomparacji = 17,
        ZadaniaKomparatora = 18,
        ProgramySuszenia = 19,
        Receptury = 20,
        Pipety = 21,
        WazRoznSerie = 22,
    }
    /// <summary>
    /// These numbers differ from Rendatro.Devices.PUE7.Database.Unit. For example, 3 is mg here but
    /// oz there, and oz is 5 here. A byte must never be cast from one Unit to the other. Only 0-2
    /// and 252-255 agree.
    /// </summary>
    public enum Unit : byte {
        g = 0,
        kg = 1,
        lb = 2,
        mg = 3,
        ct = 4,
        oz = 5,
        ozt = 6,
        dwt = 7,
        tlh = 8,
        tls = 9,
        tlt = 10,
        tlc = 11,
        mom = 12,
        gr = 13,
        ti = 14,
        N = 15,
        def1 = 16,
        def2 = 17,
        nonStandard = 128,
        /// <summary>
        /// The density units sit at 129 to 131, above nonStandard (128). Ordinary mass units end at
        /// 17.
        /// </summary>
        GNaCm3 = 129,
        KgNaM3 = 130,
        GNaL = 131,
        /// <summary>
        /// procFP (247) to procR (251) come just below ml (252).
        /// </summary>
        procFP = 247,
        procFB = 248,
        procM = 249,
        procD = 250,
        procR = 251,
        ml = 252,
        pcs = 253,
        percent = 254,
        NoUnit = 255,
    }
}

namespace Rendatro.Messaging2 {
    using System;
    /// <summary>
    /// Passes the MessageService that raised the event together with its event arguments.
    /// </summary>
    public delegate void MessageFlowEventHandler<TMessage>(Rendatro.Messaging2.MessageService<TMessage> service, MessageFlowEventArgs<TMessage> e);
}

namespace Rendatro.Messaging2.Core {
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Marks a message class of the Messaging2 layer.
    /// </summary>
    public interface IMessage {
    }
    /// <summary>
    /// Converts between typed messages and raw bytes.
    /// </summary>
    public interface IMessageProvider<TMessage> {
        /// <summary>
        /// The ArraySegment may cover only part of a larger array, so only the bytes from its
        /// offset for its count belong to the message.
        /// </summary>
        TMessage MessageFromBinary(ArraySegment<byte> messageContent);
        ArraySegment<byte> MessageToBinary(TMessage message);
        bool MessageSupportMatching { get; }
        bool IsMatch(TMessage leftMessage,TMessage rightMessage);
    }
    public interface IReadableMessage {
        void Write(System.IO.BinaryWriter writer, System.Text.Encoding encoding);
    }
    public interface IWritableMessage {
        void Read(System.IO.BinaryReader reader, System.Text.Encoding encoding);
    }
    /// <summary>
    /// Called with the TransportPacket that has been completed.
    /// </summary>
    public delegate void PacketCompletedAction(TransportPacket packet);
    /// <summary>
    /// NoError is 0 and Unknown is 1. The rest name size, checksum, content, header, trailer and
    /// buffer failures.
    /// </summary>
    public enum PacketErrors : int {
        NoError = 0,
        Unknown = 1,
        PacketSizeTooLong = 2,
        PacketSizeTooShort = 3,
        PacketChecksumError = 4,
        PacketContentRestriction = 5,
        PacketTrailerError = 6,
        PacketHeaderError = 7,
        PackingBufferError = 8,
    }
}

namespace Rendatro.Messaging2.ITW {
    using System;
    using System.Drawing;

    /// <summary>
    /// The single-property interfaces let an element expose only the properties it supports. Each
    /// has a matching bit in PropertyType.
    /// </summary>
    public interface IBackColor {
        Color BackColor { get; set; }
    }
    
    /// <summary>
    /// A control that also raises Click. IElement is listed again though IControl already includes
    /// it.
    /// </summary>
    public interface IButton :Rendatro.Messaging2.ITW.IControl, IElement {
        
        event System.EventHandler Click;
    }
    /// <summary>
    /// Combines identity, size and position (through IElement) with text, visibility and enabled
    /// state.
    /// </summary>
    public interface IControl : IElement, IText, IVisible, IEnabled {
    }
    public interface IDesktop : IWindow {
    }
    /// <summary>
    /// Every element has an integer ID and a name as well as its size and location.
    /// </summary>
    public interface IElement : ISize, ILocation {
        
        int ID { get; }

        string Name { get; }
    }

    public interface IEnabled {
        bool Enabled { get; set; }
    }
    public interface IForeColor {
        Color ForeColor { get; set; }
    }
    public interface IImage {
        Image Image { get; set; }
    }
    public interface ILocation {
        Point Location { get; set; }
    }
    public interface ISize {
        Size Size { get; set; }
    }
    public interface IText {
        string Text { get; set; }
    }
    public interface IVisible {
        bool Visible { get; set; }
    }
    /// <summary>
    /// A window is an element holding controls. CreateAndAdd builds a control from an integer type
    /// code and returns it as an IControl.
    /// </summary>
    public interface IWindow :Rendatro.Messaging2.ITW.IElement{

        IControl[] Controls { get; }

        IControl CreateAndAdd(int conntrolType);

        void Show();
    }
    /// <summary>
    /// Receives the typed response wrapped in ResponseEventArgs.
    /// </summary>
    public delegate void ResponseEventHandler<TResult>(Rendatro.Messaging2.ITW.ResponseEventArgs<TResult> response);
}

namespace Rendatro.Messaging2.ITW.Resource {
    using System;

    public enum ImageID : int {
        Info = 0,
    }

    /// <summary>
    /// One bit per property interface, in order from Text (1) to Image (128). Several properties
    /// combine by OR; for example Location | Size = 96.
    /// </summary>
    [Flags()]
    public enum PropertyType : int {
        Text = 1,
        Enabled = 2,
        Visible = 4,
        BackColor = 8,
        ForeColor = 16,
        Location = 32,
        Size = 64,
        Image = 128,
    }
    public enum WindowID : int {
        Desktop = 0,
    }
}

namespace Rendatro.Net.Native {
    using System;
    using System.Text;
    
    /// <summary>
    /// The delay and throughput levels are plain 0 or 1, not shifted into a bit position as the
    /// precedence values are.
    /// </summary>
    public enum ToSDelayLevel : byte {

        Normal = (byte)(0),

        Low = (byte)(1),
    }
    public enum ToSLevel : byte {

        Normal = (byte)(0),

        High = (byte)(1),
    }
    /// <summary>
    /// Each value is a precedence level 0 to 7 shifted left by five bits, so it already sits in the
    /// top three bits of the type-of-service byte. NetworkControl 224 is 7 &lt;&lt; 5 and Priority
    /// 32 is 1 &lt;&lt; 5.
    /// </summary>
    public enum ToSPrecedence : byte {

        NetworkControl = (byte)(224),

        InternetworkControl = (byte)(192),

        CRITIC_ECP = (byte)(160),

        FlashOverride = (byte)(128),

        Flash = (byte)(96),

        Immediate = (byte)(64),

        Priority = (byte)(32),

        Routine = (byte)(0),
    }
}
namespace Rendatro.Streaming {
    using System;

    /// <summary>
    /// Positive means a response arrived and 0 is not yet known. Each negative value names a
    /// failure: timeout, communication error, busy or disconnected.
    /// </summary>
    public enum ContextState : int {
        Unknown = 0,
        RespondExist = 1,
        RespondTimeout = -1,
        CommError = -2,
        CommBusy = -3,
        CommDisconnected = -4,
    }
    /// <summary>
    /// The byte values 6 and 7 differ from Rendatro.Traffic.Core.FrameDirection (0/1).
    /// </summary>
    public enum FrameDirection : byte {

        Request = (byte)(6),

        Response = (byte)(7),
    }
    /// <summary>
    /// Each value names which check a frame failed: null argument, range, end marker, direction,
    /// checksum or device address.
    /// </summary>
    public enum FrameError : int {
        ArgumentIsNull = 0,
        OutOfRange = 1,
        EndOfFrame = 2,
        Direction = 3,
        CheckSum = 4,
        DeviceAddress = 5,
    }
    public interface IFrameContent {
        byte[] AsBinary { get; }

        string AsString { get; }
    }
    public interface IResponseState {
        
        int Value { get; }

        bool IsOK { get; }

        ResponseState State { get; }
    }
    /// <summary>
    /// Serialize returns the object as bytes. Deserialize fills the object from bytes and returns a
    /// bool for success.
    /// </summary>
    public interface ISequentialSerializer {

        byte[] Serialize();

        bool Deserialize(byte[] input);
    }
    /// <summary>
    /// T is limited to SequentialSerializer and its subclasses.
    /// </summary>
    public interface ISerializedObject<T> where T : SequentialSerializer{
        T GetSerializedObject();
    }
    /// <summary>
    /// The generic status codes. 0 is success, and the errors are -100 to -103.
    /// </summary>
    public enum ResponseState : int {

        STD_STAT_OK = 0,

        STD_UNKNOWN_COMMAND = -100,

        STD_TOO_FEW_PARAMETERS = -101,

        STD_BAD_PARAMETER = -102,

        STD_CMD_CANNOT_EXECUTE = -103,

        EX_NULL = -9876,
    }
}

namespace Rendatro.Streams {
    using System;
    using System.IO;

    /// <summary>
    /// Values are single bits from 1 to 32 with no Flags attribute and no zero member. A field of
    /// this type left unassigned reads 0, which names no state.
    /// </summary>
    public enum CommunicationState : int {
        Created = 1,
        Opening = 2,
        Opened = 4,
        Closing = 8,
        Closed = 16,
        Faulted = 32,
    }
    /// <summary>
    /// Parameters follow the buffer, offset and count pattern of System.IO.Stream: the data is
    /// count bytes starting at offset.
    /// </summary>
    public delegate void DataTransferDelegate(byte[] buffer, int offset, int count);
    /// <summary>
    /// None is 1, not 0, so an unassigned field holds an unnamed 0 rather than None.
    /// </summary>
    public enum ManagedStreamProvider : int {
        None = 1,
        TCP = 2,
        RS232 = 3,
    }
    public delegate void StateChangedSinkDelegate(ManagedStream stream);
    public delegate void StreamExceptionDelegate(ManagedStream sender, Exception exception);
}
namespace Rendatro.WinServices {
    using System;
    using System.Configuration.Install;
    using System.ServiceProcess;

    /// <summary>
    /// Values 0 to 3 equal WmiServiceErrorControl's, which adds Unknown as 4.
    /// </summary>
    public enum ErrorControlInstaller : int {
        Ignore = 0,
        Normal = 1,
        Severe = 2,
        Critical = 3,
    }
    /// <summary>
    /// Controls one Windows service. Continue, Pause and Stop each report success as a bool.
    /// CanPauseAndContinue and CanStop say which of them the service accepts, and Status gives the
    /// current ServiceControllerStatus.
    /// </summary>
    public interface IController {
        bool CanPauseAndContinue { get; }
        bool CanStop { get; }
        bool Continue();
        string MachineName { get; }
        bool Pause();
        IntPtr ServiceHandle { get; }
        bool Stop();
        ServiceControllerStatus Status { get; }
    }
    /// <summary>
    /// 0 is success and every other value up to 24 names a failure. The type is unsigned.
    /// </summary>
    public enum MethodReturnValue : uint {

        Success = 0,

        NotSupported = 1,

        AccessDenied = 2,

        DependentServicesRunning = 3,

        InvalidServiceControl = 4,

        ServiceCannotAcceptControl = 5,

        ServiceNotActive = 6,

        ServiceRequestTimeout = 7,

        UnknownFailure = 8,

        PathNotFound = 9,

        ServiceAlreadyRunning = 10,

        ServiceDatabaseLocked = 11,

        ServiceDependencyDeleted = 12,

        ServiceDependencyFailure = 13,

        ServiceDisabled = 14,

        ServiceLogonFailure = 15,

        ServiceMarkedForDeletion = 16,

        ServiceNoThread = 17,

        StatusCircularDependency = 18,

        StatusDuplicateName = 19,

        StatusInvalidName = 20,

        StatusInvalidParameter = 21,

        StatusInvalidServiceAccount = 22,

        StatusServiceExists = 23,

        ServiceAlreadyPaused = 24,
    }
    /// <summary>
    /// Each name stands for one service management method, numbered 0 to 11 in alphabetical order.
    /// </summary>
    public enum ServiceMethodNames : int {
        Change = 0,
        ChangeStartMode = 1,
        Create = 2,
        Delete = 3,
        GetSecurityDescriptor = 4,
        InterrogateService = 5,
        PauseService = 6,
        ResumeService = 7,
        SetSecurityDescriptor = 8,
        StartService = 9,
        StopService = 10,
        UserControlService = 11,
    }
    public enum ServicePropertyNames : int {
        AcceptPause = 0,
        AcceptStop = 1,
        Caption = 2,
        CheckPoint = 3,
        CreationClassName = 4,
        Description = 5,
        DesktopInteract = 6,
        DisplayName = 7,
        ErrorControl = 8,
        ExitCode = 9,
        InstallDate = 10,
        Name = 11,
        PathName = 12,
        ProcessId = 13,
        ServiceSpecificExitCode = 14,
        ServiceType = 15,
        Started = 16,
        StartMode = 17,
        StartName = 18,
        State = 19,
        Status = 20,
        SystemCreationClassName = 21,
        SystemName = 22,
        TagId = 23,
        WaitHint = 24,
    }
    /// <summary>
    /// The same 0 to 3 as ErrorControlInstaller, plus Unknown as 4.
    /// </summary>
    public enum WmiServiceErrorControl : int {
        Ignore = 0,
        Normal = 1,
        Severe = 2,
        Critical = 3,
        Unknown = 4,
    }
    /// <summary>
    /// Boot (0) to Disabled (4), in the order used for service start modes.
    /// </summary>
    public enum WmiServiceStartMode : int {
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4,
    }
    /// <summary>
    /// Starts at 1, so an unassigned value of 0 names no state. Unknown is 8.
    /// </summary>
    public enum WmiServiceState : int {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
        Unknown = 8,
    }
    public enum WmiServiceStatus : int {
        OK = 0,
        Error = 1,
        Degraded = 2,
        Unknown = 3,
        Pred_Fail = 4,
        Starting = 5,
        Stopping = 6,
        Service = 7,
    }
}
namespace Rendatro.Win32API {
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Each member bears the name and number of a Win32 system error code. They are listed out of
    /// numeric order, which does not matter because every value is explicit.
    /// </summary>
    public enum ARPResult : int {
        NO_ERROR = 0,
        ERROR_BAD_NET_NAME = 67,
        ERROR_BUFFER_OVERFLOW = 111,
        ERROR_GEN_FAILURE = 31,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_INVALID_USER_BUFFER = 1784,
        ERROR_NOT_FOUND = 1168,
        ERROR_NOT_SUPPORTED = 50,
    }
    
    /// <summary>
    /// Sequential layout keeps the fields in Win32 SYSTEM_INFO order for marshaling. Reordering or
    /// retyping a field would misread every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEM_INFO {

        /// <summary>
        /// Four bytes at the start of the struct, read either as one OEM ID or as architecture plus
        /// reserved.
        /// </summary>
        internal _PROCESSOR_INFO_UNION uProcessorInfo;

        public uint dwPageSize;

        public IntPtr lpMinimumApplicationAddress;

        public IntPtr lpMaximumApplicationAddress;

        /// <summary>
        /// Processor mask as IntPtr, so it is 4 bytes in a 32-bit process and 8 in a 64-bit one,
        /// like the two address fields.
        /// </summary>
        public IntPtr dwActiveProcessorMask;

        public uint dwNumberOfProcessors;

        public uint dwProcessorType;

        public uint dwAllocationGranularity;

        public ushort dwProcessorLevel;

        public ushort dwProcessorRevision;
    }
    
    /// <summary>
    /// Explicit layout overlays fields on the same four bytes, which is how a C union is expressed.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size=4)]
    public struct _PROCESSOR_INFO_UNION {
        
        /// <summary>
        /// dwOemId covers all four bytes. wProcessorArchitecture overlaps its first two, bytes 0
        /// and 1, and wReserved its last two, bytes 2 and 3.
        /// </summary>
        [FieldOffset(0)]
        internal uint dwOemId;

        [FieldOffset(0)]
        internal ushort wProcessorArchitecture;

        [FieldOffset(2)]
        internal ushort wReserved;
    }
}
