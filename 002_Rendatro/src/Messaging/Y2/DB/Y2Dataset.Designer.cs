using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Rendatro.Messaging.Y2.DB {
    

    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("Y2Dataset")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    [System.Drawing.ToolboxBitmap(typeof(Y2Dataset))]
    public partial class Y2Dataset : DataSet, IY2DatabaseAccess {
        
    	# region IY2DatabaseAccess
    	
    	Dictionary<TableID, DataTable> tables;
    
    	public IWritableRecord[] GetRecords(TableWritableID id) {
    		var table = GetTable((TableID)id);
    		return table.Rows.Cast<IWritableRecord>().ToArray();
    	}
    	
    	public DataTable GetTable(TableID id) {
    		if (tables == null) {
                tables = new Dictionary<TableID, DataTable>();
                tables.Add(TableID.Asortyment, Assortment);
                tables.Add(TableID.Etykiety, Etykiety);
                tables.Add(TableID.Kontrahenci, Kontrahenci);
                tables.Add(TableID.Magazyny, Magazyny);
                tables.Add(TableID.Opakowania, Opakowania);
                tables.Add(TableID.Operatorzy, Operatorzy);
                tables.Add(TableID.RaportyGestosci, GestoscReports);
                tables.Add(TableID.WarunkiSrodowiskowe, WarunkiSrodowiskowe);
                tables.Add(TableID.Wazenia, Weighing);
                tables.Add(TableID.ZmienneUniversalne, ZmienneUniw);
                tables.Add(TableID.TabletkarkaKontrola, TabletkarkaKontrola);
                tables.Add(TableID.Pipety, Pipety);
                tables.Add(TableID.KalibracjePipet, KalibracjePipet);
                tables.Add(TableID.WazRoznSerie, WazRoznSeria);
                tables.Add(TableID.KontroleKTP, KontroleKTP);
                tables.Add(TableID.SrednieTary, SrednieTaryKTP);
                tables.Add(TableID.Receptury, Receptury);
                tables.Add(TableID.RaportyReceptur, RaportyReceptur);
                tables.Add(TableID.MikroWazenia, MikroWazenia);
                tables.Add(TableID.ProgramySuszenia, ProgramSuszenia);
                tables.Add(TableID.RaportySuszenia, RaportySuszenia);
            }
    
            if (!tables.ContainsKey(id))
                throw new InvalidOperationException("Tabela {0} nie istnieje w zasobach lub nie jest obsługiwana.".FormatEx(id));
    
            return tables[id];
    
    	}
    	
        public void AddRecord(TableID id, BinaryReader reader, int version) {
            var table = GetTable(id);
            var row = table.NewRow();
            
            IReadableRecord record = row as IReadableRecord;
            if (record == null)
                throw new InvalidExpressionException("Tabela {0} nie ma obsługuje deserializacji rekordu wagowego.".FormatEx(id));
            else
                record.RecordDeserialize(reader, version);

            table.Rows.Add(row);
        }
        
        public void ClearTable(TableID id) {
            DataTable table = GetTable(id);
            table.Clear();
        }
    
        public void FillDictrionaries() {
            FillDictKtpModes();
            FillDictKtpUnits();
            FillDictUnits();
            FillDictLandrynki();
            FillDictStatusWypoziomowania();
            FillDictPermission();
            FillDictLanguage();
            FillDictDensityMethod();
            FillDictDensityUnit();
            FillDictFluid();
            FillStatusKontrolaTabl();
            FillDictMode();
            FillDictWsUnit();
            FillDictPipetteType();
            FillDictVolumeType();
            FillDictPipetteControlResult();
            FillDictStatusKontroliKTP();
            FillDictTypKontroliKTP();
            FillDictStatusReceptury();
            FillDictMicroWeightStatus();
            FillDictWSStatus();
            FillDictWSProfilTyp();
            FillDictWSSposobZakonczenia();
            FillDictWSKontrolaMasyPoczatkowej();
            FillDictWazRoznStatusProbki();
        }
    	
    	#endregion
    	
        private AssortmentDataTable tableAssortment;
        private DictKtpModeDataTable tableDictKtpMode;
        private DictKtpUnitDataTable tableDictKtpUnit;
        private WeighingDataTable tableWeighing;
        private DictUnitDataTable tableDictUnit;
        private DictLandrynkiDataTable tableDictLandrynki;
        private DictStatusWypoziomowaniaDataTable tableDictStatusWypoziomowania;
        private KontrahenciDataTable tableKontrahenci;
        private OpakowaniaDataTable tableOpakowania;
        private MagazynyDataTable tableMagazyny;
        private ZmienneUniwDataTable tableZmienneUniw;
        private OperatorzyDataTable tableOperatorzy;
        private DictPermissionDataTable tableDictPermission;
        private DictLanguageDataTable tableDictLanguage;
        private WarunkiSrodowiskoweDataTable tableWarunkiSrodowiskowe;
        private EtykietyDataTable tableEtykiety;
        private GestoscReportsDataTable tableGestoscReports;
        private DictDensityMethodDataTable tableDictDensityMethod;
        private DictFluidDataTable tableDictFluid;
        private DictDensityUnitDataTable tableDictDensityUnit;
        private DictStatusKontrolaTablDataTable tableDictStatusKontrolaTabl;
        private DictModeDataTable tableDictMode;
        private DictWsUnitDataTable tableDictWsUnit;
        private TabletkarkaKontrolaDataTable tableTabletkarkaKontrola;
        private DictPipetteTypeDataTable tableDictPipetteType;
        private DictVolumeTypeDataTable tableDictVolumeType;
        private PipetyDataTable tablePipety;
        private WazRoznSeriaDataTable tableWazRoznSeria;
        private KalibracjePipetDataTable tableKalibracjePipet;
        private DictPipetteControlResultDataTable tableDictPipetteControlResult;
        private DictStatusKontroliKTPDataTable tableDictStatusKontroliKTP;
        private KontroleKTPDataTable tableKontroleKTP;
        private DictTypKontroliKTPDataTable tableDictTypKontroliKTP;
        private SrednieTaryKTPDataTable tableSrednieTaryKTP;
        private SkladnikiRecepturyDataTable tableSkladnikiReceptury;
        private RecepturyDataTable tableReceptury;
        private DictStatusRecepturyDataTable tableDictStatusReceptury;
        private RaportyRecepturDataTable tableRaportyReceptur;
        private DictMicroWeightStatusDataTable tableDictMicroWeightStatus;
        private MikroWazeniaDataTable tableMikroWazenia;
        private RaportySuszeniaDataTable tableRaportySuszenia;
        private UstawieniaSuszeniaDataTable tableUstawieniaSuszenia;
        private ProgramSuszeniaDataTable tableProgramSuszenia;
        private DictWSStatusDataTable tableDictWSStatus;
        private DictWSProfilTypDataTable tableDictWSProfilTyp;
        private DictWSSposobZakonczeniaDataTable tableDictWSSposobZakonczenia;
        private DictWSKontrolaMasyPoczatkowejDataTable tableDictWSKontrolaMasyPoczatkowej;
        private PipetVolumesDataTable tablePipetVolumes;
        private WazRoznProbkaDataTable tableWazRoznProbka;
        private DictWazRoznStatusProbkiDataTable tableDictWazRoznStatusProbki;

        private DataRelation relationDictKtpModes_Assortment;
        private DataRelation relationDictKtpUnits_Assortment;
        private DataRelation relationDictLandrynki_Weighing;
        private DataRelation relationDictStatusWypoziomowania_Weighing;
        private DataRelation relationKontrahenci_Weighing;
        private DataRelation relationOpakowania_Weighing;
        private DataRelation relationMagazynyDST_Weighing;
        private DataRelation relationMagazynySRC_Weighing;
        private DataRelation relationAssortment_Weighing;
        private DataRelation relationDictPermission_Operatorzy;
        private DataRelation relationDictLanguage_Operatorzy;
        private DataRelation relationDictUnitAct_Weighing;
        private DataRelation relationDictUnitCal_Weighing;
        private DataRelation relationOperatorzy_Weighing;
        private DataRelation relationEtykiety_Assortment;
        private DataRelation relationEtykietyZ_Assortment;
        private DataRelation relationEtykietyZZ_Assortment;
        private DataRelation relationDictDensityMethod_GestoscReports;
        private DataRelation relationDictDensityUnit_GestoscReports;
        private DataRelation relationDictFluid_GestoscReports;
        private DataRelation relationAssortment_GestoscReports;
        private DataRelation relationOperatorzy_GestoscReports;
        private DataRelation relationWeighing1_GestoscReports;
        private DataRelation relationWeighing2_GestoscReports;
        private DataRelation relationWeighing3_GestoscReports;
        private DataRelation relationDictMode_Weighing;
        private DataRelation relationDictWsUnit_Assortment;
        private DataRelation relationAssortment_TabletkarkaKontrola;
        private DataRelation relationDictStatusKontrolaTabl_TabletkarkaKontrola;
        private DataRelation relationOperatorzy_TabletkarkaKontrola;
        private DataRelation relationDictPipetteType_Pipety;
        private DataRelation relationDictVolumeType_Pipety;
        private DataRelation relationKontrahenci_WazRoznSeria;
        private DataRelation relationOperatorzy_KalibracjePipet;
        private DataRelation relationKontrahenci_KalibracjePipet;
        private DataRelation relationPipety_KalibracjePipet;
        private DataRelation relationDictPipetteControlResult_KalibracjePipet;
        private DataRelation relationDictTypKontroliKTP_KontroleKTP;
        private DataRelation relationDictStatusKontroliKTP_KontroleKTP;
        private DataRelation relationDictStatusKontroliKTP_SrednieTaryKTP;
        private DataRelation relationDictUnit_KontroleKTP;
        private DataRelation relationAssortment_SkladnikiReceptury;
        private DataRelation relationReceptury_RaportyReceptur;
        private DataRelation relationOperatorzy_RaportyReceptur;
        private DataRelation relationKontrahenci_RaportyReceptur;
        private DataRelation relationDictStatusReceptury_RaportyReceptur;
        private DataRelation relationMagazyny_RaportyReceptur;
        private DataRelation relationWeighing_RaportyReceptur;
        private DataRelation relationDictUnit_MikroWazenie;
        private DataRelation relationDictUnit_MikroWazenie1;
        private DataRelation relationDictMicroWeightStatus_MikroWazenie;
        private DataRelation relationDictWSProfilTyp_UstawieniaSuszenia;
        private DataRelation relationDictWSSposobZakonczenia_UstawieniaSuszenia;
        private DataRelation relationDictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia;
        private DataRelation relationDictWsUnit_UstawieniaSuszenia;
        private DataRelation relationDictUnit_RaportySuszenia;
        private DataRelation relationDictUnit_RaportySuszenia1;
        private DataRelation relationDictUnit_RaportySuszenia2;
        private DataRelation relationDictUnit_RaportySuszenia3;
        private DataRelation relationOperatorzy_RaportySuszenia;
        private DataRelation relationAssortment_RaportySuszenia;
        private DataRelation relationProgramSuszenia_RaportySuszenia;
        private DataRelation relationDictWSStatus_RaportySuszenia;
        private DataRelation relationDictWazRoznStatusProbki_WazRoznProbka;

        private SchemaSerializationMode _schemaSerializationMode = SchemaSerializationMode.IncludeSchema;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        public Y2Dataset() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }

        internal void FillDictWazRoznStatusProbki() {
            var dict = DictWazRoznStatusProbki;
            dict.Clear();
            dict.AddDictWazRoznStatusProbkiRow(0, "Empty", "Empty");
            dict.AddDictWazRoznStatusProbkiRow(1, "Tara", "Tara");
            dict.AddDictWazRoznStatusProbkiRow(2, "Wazenie_A", "Wazenie_A");
            dict.AddDictWazRoznStatusProbkiRow(3, "Wazenie_B", "Wazenie_B");
        }

        internal void FillDictWSKontrolaMasyPoczatkowej() {
            var dict = DictWSKontrolaMasyPoczatkowej;
            dict.Clear();
            dict.AddDictWSKontrolaMasyPoczatkowejRow(0, "Brak", "Brak");
            dict.AddDictWSKontrolaMasyPoczatkowejRow(2, "Koniecznie", "Koniecznie");
            dict.AddDictWSKontrolaMasyPoczatkowejRow(1, "Opcjonalnie", "Opcjonalnie");
        }

        internal void FillDictWSSposobZakonczenia() {
            var dict = DictWSSposobZakonczenia;
            dict.Clear();
            dict.AddDictWSSposobZakonczeniaRow(0, "Automatyczne1", "Automatyczne1");
            dict.AddDictWSSposobZakonczeniaRow(1, "Automatyczne2", "Automatyczne2");
            dict.AddDictWSSposobZakonczeniaRow(2, "Automatyczne3", "Automatyczne3");
            dict.AddDictWSSposobZakonczeniaRow(3, "Automatyczne4", "Automatyczne4");
            dict.AddDictWSSposobZakonczeniaRow(4, "Automatyczne5", "Automatyczne5");
            dict.AddDictWSSposobZakonczeniaRow(5, "Czasowe", "Czasowe");
            dict.AddDictWSSposobZakonczeniaRow(7, "Definiowane1", "Definiowane1");
            dict.AddDictWSSposobZakonczeniaRow(8, "Definiowane2", "Definiowane2");
            dict.AddDictWSSposobZakonczeniaRow(6, "Reczne", "Reczne");
            dict.AddDictWSSposobZakonczeniaRow(9, "Test", "Test");
        }

        internal void FillDictWSProfilTyp() {
            var dict = DictWSProfilTyp;
            dict.Clear();
            dict.AddDictWSProfilTypRow(0, "Standard", "Standard");
            dict.AddDictWSProfilTypRow(1, "Lagodny", "Lagodny");
            dict.AddDictWSProfilTypRow(3, "Schodkowy", "Schodkowy");
            dict.AddDictWSProfilTypRow(2, "Szybki", "Szybki");
        }

        internal void FillDictWSStatus() {
            var dict = DictWSStatus;
            dict.Clear();
            dict.AddDictWSStatusRow(0, "None", "None");
            dict.AddDictWSStatusRow(2, "Finished", "Finished");
            dict.AddDictWSStatusRow(1, "InProcess", "InProcess");
            dict.AddDictWSStatusRow(3, "Interrupted", "Interrupted");
        }

        internal void FillDictMicroWeightStatus() {
            var dict = DictMicroWeightStatus;
            dict.Clear();
            dict.AddDictMicroWeightStatusRow(0, "None", "None");
            dict.AddDictMicroWeightStatusRow(1, "OtwarcieKomory", "OtwarcieKomory");
            dict.AddDictMicroWeightStatusRow(2, "ZamkniecieKomory", "ZamkniecieKomory");
        }

        internal void FillDictStatusReceptury() {
            var dict = DictStatusReceptury;
            dict.Clear();
            dict.AddDictStatusRecepturyRow(0, "None", "None");
            dict.AddDictStatusRecepturyRow(3, "Incorrect", "Incorrect");
            dict.AddDictStatusRecepturyRow(1, "InProcess", "InProcess");
            dict.AddDictStatusRecepturyRow(4, "Interrupted", "Interrupted");
            dict.AddDictStatusRecepturyRow(2, "OK", "OK");
            dict.AddDictStatusRecepturyRow(6, "Saved", "Saved");
            dict.AddDictStatusRecepturyRow(5, "Unsaved", "Unsaved");
        }

        internal void FillDictTypKontroliKTP() {
            var dict = DictTypKontroliKTP;
            dict.Clear();
            dict.AddDictTypKontroliKTPRow(1, "NieniszczPustePelne", "NieniszczPustePelne");
            dict.AddDictTypKontroliKTPRow(0, "NieniszczSredniaTara", "NieniszczSredniaTara");
            dict.AddDictTypKontroliKTPRow(2, "NiszczPelnePuste", "NiszczPelnePuste");
            dict.AddDictTypKontroliKTPRow(3, "NiszczPustePelne", "NiszczPustePelne");
        }

        internal void FillDictStatusKontroliKTP() {
            var dict = DictStatusKontroliKTP;
            dict.Clear();
            dict.AddDictStatusKontroliKTPRow(4, "ErrorAvg", "ErrorAvg");
            dict.AddDictStatusKontroliKTPRow(8, "ErrorInterrupted", "ErrorInterrupted");
            dict.AddDictStatusKontroliKTPRow(1, "ErrorT1", "ErrorT1");
            dict.AddDictStatusKontroliKTPRow(2, "ErrorT2", "ErrorT2");
            dict.AddDictStatusKontroliKTPRow(0, "OK", "OK");
            dict.AddDictStatusKontroliKTPRow(5, "ErrAvgErrT1", "ErrAvgErrT1");
            dict.AddDictStatusKontroliKTPRow(6, "ErrAvgErrT2", "ErrAvgErrT2");
        }

        internal void FillDictPipetteControlResult() {
            var dict = DictPipetteControlResult;
            dict.Clear();
            dict.AddDictPipetteControlResultRow(1, "Negative", "Negative");
            dict.AddDictPipetteControlResultRow(2, "Positive", "Positive");
            dict.AddDictPipetteControlResultRow(0, "Progress", "Progress");
        }

        internal void FillDictVolumeType() {
            var dict = DictVolumeType;
            dict.Clear();
            dict.AddDictVolumeTypeRow(0, "EConst", "EConst");
            dict.AddDictVolumeTypeRow(1, "EVariable", "EVariable");
        }

        internal void FillDictPipetteType() {
            var dict = DictPipetteType;
            dict.Clear();
            dict.AddDictPipetteTypeRow(0, "None", "None");
            dict.AddDictPipetteTypeRow(1, "A", "A");
            dict.AddDictPipetteTypeRow(2, "D1", "D1");
            dict.AddDictPipetteTypeRow(3, "D2", "D2");
        }

        internal void FillDictWsUnit() {
            var dict = DictWsUnit;
            dict.Clear();
            dict.AddDictWsUnitRow(0, "g", "g");
            dict.AddDictWsUnitRow(2, "D", "D");
            dict.AddDictWsUnitRow(5, "FB", "FB");
            dict.AddDictWsUnitRow(4, "FP", "FP");
            dict.AddDictWsUnitRow(1, "M", "M");
            dict.AddDictWsUnitRow(3, "R", "R");
        }

        internal void FillDictMode() {
            var dict = DictMode;
            dict.Clear();
            dict.AddDictModeRow(10, "ModDowazanie", "ModDowazanie");
            dict.AddDictModeRow(11, "ModDozowanie", "ModDozowanie");
            dict.AddDictModeRow(8, "ModGestosc", "ModGestosc");
            dict.AddDictModeRow(12, "ModKalibracjaPipet", "ModKalibracjaPipet");
            dict.AddDictModeRow(4, "ModKomparator", "ModKomparator");
            dict.AddDictModeRow(3, "ModKTP", "ModKTP");
            dict.AddDictModeRow(1, "ModLiczenieSztuk", "ModLiczenieSztuk");
            dict.AddDictModeRow(2, "ModOdchylki", "ModOdchylki");
            dict.AddDictModeRow(5, "ModReceptury", "ModReceptury");
            dict.AddDictModeRow(9, "ModStatystyka", "ModStatystyka");
            dict.AddDictModeRow(14, "ModSuszenie", "ModSuszenie");
            dict.AddDictModeRow(7, "ModTabletkarka", "ModTabletkarka");
            dict.AddDictModeRow(0, "ModWazenie", "ModWazenie");
            dict.AddDictModeRow(13, "ModWazenieRoznicowe", "ModWazenieRoznicowe");
            dict.AddDictModeRow(6, "ModWazenieZwierzat", "ModWazenieZwierzat");
            dict.AddDictModeRow(0xFF, "None", "None");
        }

        internal void FillStatusKontrolaTabl() {
            var dict = DictStatusKontrolaTabl;
            dict.Clear();
            dict.AddDictStatusKontrolaTablRow(2, "Finished", "Finished");
            dict.AddDictStatusKontrolaTablRow(0, "Unfinished", "Unfinished");
            dict.AddDictStatusKontrolaTablRow(1, "UserInterrupted", "UserInterrupted");
            dict.AddDictStatusKontrolaTablRow(3, "InProgress", "InProgress");
        }

        internal void FillDictDensityUnit() {
            var dict = DictDensityUnit;
            dict.Clear();
            dict.AddDictDensityUnitRow(0, "GNaCm3", "GNaCm3");
            dict.AddDictDensityUnitRow(2, "GNaL", "GNaL");
            dict.AddDictDensityUnitRow(1, "KgNaM3", "KgNaM3");
        }

        internal void FillDictFluid() {
            var dict = DictFluid;
            dict.Clear();
            dict.AddDictFluidRow(1, "ALCOHOL", "ALCOHOL");
            dict.AddDictFluidRow(2, "OTHER", "OTHER");
            dict.AddDictFluidRow(0, "WATER", "WATER");
        }

        internal void FillDictLanguage() {
            var dict = DictLanguage;
            dict.Clear();
            dict.AddDictLanguageRow(1, "Angielski", "Angielski");
            dict.AddDictLanguageRow(3, "Francuski", "Francuski");
            dict.AddDictLanguageRow(4, "Hiszpanski", "Hiszpanski");
            dict.AddDictLanguageRow(5, "Koreanski", "Koreanski");
            dict.AddDictLanguageRow(2, "Niemiecki", "Niemiecki");
            dict.AddDictLanguageRow(0, "Polski", "Polski");
            dict.AddDictLanguageRow(6, "Turecki", "Turecki");
            dict.AddDictLanguageRow(7, "Chinski", "Chinski");
            dict.AddDictLanguageRow(8, "Wloski", "Wloski");
            dict.AddDictLanguageRow(9, "Czeski", "Czeski");
            dict.AddDictLanguageRow(10, "Rumunski", "Rumunski");
        }

        internal void FillDictDensityMethod() {
            var dict = DictDensityMethod;
            dict.Clear();
            dict.AddDictDensityMethodRow(2, "AIR", "AIR");
            dict.AddDictDensityMethodRow(1, "FLUID", "FLUID");
            dict.AddDictDensityMethodRow(0, "SOLID", "SOLID");
        }

        internal void FillDictPermission() {
            var dict = DictPermission;
            dict.Clear();
            dict.AddDictPermissionRow(3, "Admin", "Admin");
            dict.AddDictPermissionRow(0, "Gosc", "Gosc");
            dict.AddDictPermissionRow(1, "Oper", "Oper");
            dict.AddDictPermissionRow(2, "OperZaawans", "OperZaawans");
        }

        internal void FillDictStatusWypoziomowania() {
            var dict = DictStatusWypoziomowania;
            dict.Clear();
            dict.AddDictStatusWypoziomowaniaRow(0, "None", "None");
            dict.AddDictStatusWypoziomowaniaRow(1, "No", "No");
            dict.AddDictStatusWypoziomowaniaRow(2, "Yes", "Yes");
        }

        internal void FillDictKtpModes() {
            var modelDict = DictKtpMode;
            modelDict.Clear();
            modelDict.AddDictKtpModeRow(0, "NieniszczSredniaTara", "NieniszczSredniaTara");
            modelDict.AddDictKtpModeRow(1, "NieniszczPustePelne", "NieniszczPustePelne");
            modelDict.AddDictKtpModeRow(2, "NiszczPelnePuste", "NiszczPelnePuste");
            modelDict.AddDictKtpModeRow(3, "NiszczPustePelne", "NiszczPustePelne");
        }

        internal void FillDictKtpUnits() {
            var modelDict = DictKtpUnit;
            modelDict.Clear();
            modelDict.AddDictKtpUnitRow(0, "g", "g");
            modelDict.AddDictKtpUnitRow(1, "ml", "ml");
        }

        internal void FillDictLandrynki() {
            var modelDict = DictLandrynki;
            modelDict.Clear();
            modelDict.AddDictLandrynkiRow(3, "Max", "Max");
            modelDict.AddDictLandrynkiRow(1, "Min", "Min");
            modelDict.AddDictLandrynkiRow(0, "None", "None");
            modelDict.AddDictLandrynkiRow(2, "Ok", "Ok");
        }

        internal void FillDictUnits() {
            var modelDict = DictUnit;
            modelDict.Clear();
            modelDict.AddDictUnitRow(4, "ct", "ct");
            modelDict.AddDictUnitRow(16, "def1", "def1");
            modelDict.AddDictUnitRow(17, "def2", "def2");
            modelDict.AddDictUnitRow(7, "dwt", "dwt");
            modelDict.AddDictUnitRow(0, "g", "g");
            modelDict.AddDictUnitRow(0x81, "GNaCm3", "GNaCm3");
            modelDict.AddDictUnitRow(0x83, "GNaL", "GNaL");
            modelDict.AddDictUnitRow(13, "gr", "gr");
            modelDict.AddDictUnitRow(1, "kg", "kg");
            modelDict.AddDictUnitRow(0x82, "KgNaM3", "KgNaM3");
            modelDict.AddDictUnitRow(2, "lb", "lb");
            modelDict.AddDictUnitRow(3, "mg", "mg");
            modelDict.AddDictUnitRow(0xFC, "ml", "ml");
            modelDict.AddDictUnitRow(12, "mom", "mom");
            modelDict.AddDictUnitRow(15, "N", "N");
            modelDict.AddDictUnitRow(0x80, "nonStandard", "nonStandard");
            modelDict.AddDictUnitRow(0xFF, "NoUnit", "NoUnit");
            modelDict.AddDictUnitRow(5, "oz", "oz");
            modelDict.AddDictUnitRow(6, "ozt", "ozt");
            modelDict.AddDictUnitRow(0xFD, "pcs", "pcs");
            modelDict.AddDictUnitRow(0xFE, "percent", "percent");
            modelDict.AddDictUnitRow(14, "ti", "ti");
            modelDict.AddDictUnitRow(11, "tlc", "tlc");
            modelDict.AddDictUnitRow(8, "tlh", "tlh");
            modelDict.AddDictUnitRow(9, "tls", "tls");
            modelDict.AddDictUnitRow(10, "tlt", "tlt");
            modelDict.AddDictUnitRow(0xF7, "procFP", "procFP");
            modelDict.AddDictUnitRow(0xF8, "procFB", "procFB");
            modelDict.AddDictUnitRow(0xF9, "procM", "procM");
            modelDict.AddDictUnitRow(250, "procD", "procD");
            modelDict.AddDictUnitRow(0xFB, "procR", "procR");
        }
    }
    
    
}

#pragma warning restore 1591
