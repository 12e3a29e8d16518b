#pragma warning disable 1591

namespace Rendatro.Messaging.Y2.DB {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class Y2Dataset : global::System.Data.DataSet, IY2DatabaseAccess
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitClass() {
            this.DataSetName = "Y2Dataset";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/Y2Dataset.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableAssortment = new AssortmentDataTable();
            base.Tables.Add(this.tableAssortment);
            this.tableDictKtpMode = new DictKtpModeDataTable();
            base.Tables.Add(this.tableDictKtpMode);
            this.tableDictKtpUnit = new DictKtpUnitDataTable();
            base.Tables.Add(this.tableDictKtpUnit);
            this.tableWeighing = new WeighingDataTable();
            base.Tables.Add(this.tableWeighing);
            this.tableDictUnit = new DictUnitDataTable();
            base.Tables.Add(this.tableDictUnit);
            this.tableDictLandrynki = new DictLandrynkiDataTable();
            base.Tables.Add(this.tableDictLandrynki);
            this.tableDictStatusWypoziomowania = new DictStatusWypoziomowaniaDataTable();
            base.Tables.Add(this.tableDictStatusWypoziomowania);
            this.tableKontrahenci = new KontrahenciDataTable();
            base.Tables.Add(this.tableKontrahenci);
            this.tableOpakowania = new OpakowaniaDataTable();
            base.Tables.Add(this.tableOpakowania);
            this.tableMagazyny = new MagazynyDataTable();
            base.Tables.Add(this.tableMagazyny);
            this.tableZmienneUniw = new ZmienneUniwDataTable();
            base.Tables.Add(this.tableZmienneUniw);
            this.tableOperatorzy = new OperatorzyDataTable();
            base.Tables.Add(this.tableOperatorzy);
            this.tableDictPermission = new DictPermissionDataTable();
            base.Tables.Add(this.tableDictPermission);
            this.tableDictLanguage = new DictLanguageDataTable();
            base.Tables.Add(this.tableDictLanguage);
            this.tableWarunkiSrodowiskowe = new WarunkiSrodowiskoweDataTable();
            base.Tables.Add(this.tableWarunkiSrodowiskowe);
            this.tableEtykiety = new EtykietyDataTable();
            base.Tables.Add(this.tableEtykiety);
            this.tableGestoscReports = new GestoscReportsDataTable();
            base.Tables.Add(this.tableGestoscReports);
            this.tableDictDensityMethod = new DictDensityMethodDataTable();
            base.Tables.Add(this.tableDictDensityMethod);
            this.tableDictFluid = new DictFluidDataTable();
            base.Tables.Add(this.tableDictFluid);
            this.tableDictDensityUnit = new DictDensityUnitDataTable();
            base.Tables.Add(this.tableDictDensityUnit);
            this.tableDictStatusKontrolaTabl = new DictStatusKontrolaTablDataTable();
            base.Tables.Add(this.tableDictStatusKontrolaTabl);
            this.tableDictMode = new DictModeDataTable();
            base.Tables.Add(this.tableDictMode);
            this.tableDictWsUnit = new DictWsUnitDataTable();
            base.Tables.Add(this.tableDictWsUnit);
            this.tableTabletkarkaKontrola = new TabletkarkaKontrolaDataTable();
            base.Tables.Add(this.tableTabletkarkaKontrola);
            this.tableDictPipetteType = new DictPipetteTypeDataTable();
            base.Tables.Add(this.tableDictPipetteType);
            this.tableDictVolumeType = new DictVolumeTypeDataTable();
            base.Tables.Add(this.tableDictVolumeType);
            this.tablePipety = new PipetyDataTable();
            base.Tables.Add(this.tablePipety);
            this.tableWazRoznSeria = new WazRoznSeriaDataTable();
            base.Tables.Add(this.tableWazRoznSeria);
            this.tableKalibracjePipet = new KalibracjePipetDataTable();
            base.Tables.Add(this.tableKalibracjePipet);
            this.tableDictPipetteControlResult = new DictPipetteControlResultDataTable();
            base.Tables.Add(this.tableDictPipetteControlResult);
            this.tableDictStatusKontroliKTP = new DictStatusKontroliKTPDataTable();
            base.Tables.Add(this.tableDictStatusKontroliKTP);
            this.tableKontroleKTP = new KontroleKTPDataTable();
            base.Tables.Add(this.tableKontroleKTP);
            this.tableDictTypKontroliKTP = new DictTypKontroliKTPDataTable();
            base.Tables.Add(this.tableDictTypKontroliKTP);
            this.tableSrednieTaryKTP = new SrednieTaryKTPDataTable();
            base.Tables.Add(this.tableSrednieTaryKTP);
            this.tableSkladnikiReceptury = new SkladnikiRecepturyDataTable();
            base.Tables.Add(this.tableSkladnikiReceptury);
            this.tableReceptury = new RecepturyDataTable();
            base.Tables.Add(this.tableReceptury);
            this.tableDictStatusReceptury = new DictStatusRecepturyDataTable();
            base.Tables.Add(this.tableDictStatusReceptury);
            this.tableRaportyReceptur = new RaportyRecepturDataTable();
            base.Tables.Add(this.tableRaportyReceptur);
            this.tableDictMicroWeightStatus = new DictMicroWeightStatusDataTable();
            base.Tables.Add(this.tableDictMicroWeightStatus);
            this.tableMikroWazenia = new MikroWazeniaDataTable();
            base.Tables.Add(this.tableMikroWazenia);
            this.tableRaportySuszenia = new RaportySuszeniaDataTable();
            base.Tables.Add(this.tableRaportySuszenia);
            this.tableUstawieniaSuszenia = new UstawieniaSuszeniaDataTable();
            base.Tables.Add(this.tableUstawieniaSuszenia);
            this.tableProgramSuszenia = new ProgramSuszeniaDataTable();
            base.Tables.Add(this.tableProgramSuszenia);
            this.tableDictWSStatus = new DictWSStatusDataTable();
            base.Tables.Add(this.tableDictWSStatus);
            this.tableDictWSProfilTyp = new DictWSProfilTypDataTable();
            base.Tables.Add(this.tableDictWSProfilTyp);
            this.tableDictWSSposobZakonczenia = new DictWSSposobZakonczeniaDataTable();
            base.Tables.Add(this.tableDictWSSposobZakonczenia);
            this.tableDictWSKontrolaMasyPoczatkowej = new DictWSKontrolaMasyPoczatkowejDataTable();
            base.Tables.Add(this.tableDictWSKontrolaMasyPoczatkowej);
            this.tablePipetVolumes = new PipetVolumesDataTable();
            base.Tables.Add(this.tablePipetVolumes);
            this.tableWazRoznProbka = new WazRoznProbkaDataTable();
            base.Tables.Add(this.tableWazRoznProbka);
            this.tableDictWazRoznStatusProbki = new DictWazRoznStatusProbkiDataTable();
            base.Tables.Add(this.tableDictWazRoznStatusProbki);
            this.relationDictKtpModes_Assortment = new global::System.Data.DataRelation("DictKtpModes_Assortment", new global::System.Data.DataColumn[] {
                        this.tableDictKtpMode.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDKtpModeColumn}, false);
            this.Relations.Add(this.relationDictKtpModes_Assortment);
            this.relationDictKtpUnits_Assortment = new global::System.Data.DataRelation("DictKtpUnits_Assortment", new global::System.Data.DataColumn[] {
                        this.tableDictKtpUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDKtpUnitColumn}, false);
            this.Relations.Add(this.relationDictKtpUnits_Assortment);
            this.relationDictLandrynki_Weighing = new global::System.Data.DataRelation("DictLandrynki_Weighing", new global::System.Data.DataColumn[] {
                        this.tableDictLandrynki.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDStatusLandrynkiColumn}, false);
            this.Relations.Add(this.relationDictLandrynki_Weighing);
            this.relationDictStatusWypoziomowania_Weighing = new global::System.Data.DataRelation("DictStatusWypoziomowania_Weighing", new global::System.Data.DataColumn[] {
                        this.tableDictStatusWypoziomowania.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDStatusWypoziomowaniaColumn}, false);
            this.Relations.Add(this.relationDictStatusWypoziomowania_Weighing);
            this.relationKontrahenci_Weighing = new global::System.Data.DataRelation("Kontrahenci_Weighing", new global::System.Data.DataColumn[] {
                        this.tableKontrahenci.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDKontrahColumn}, false);
            this.Relations.Add(this.relationKontrahenci_Weighing);
            this.relationOpakowania_Weighing = new global::System.Data.DataRelation("Opakowania_Weighing", new global::System.Data.DataColumn[] {
                        this.tableOpakowania.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDOpakowanieColumn}, false);
            this.Relations.Add(this.relationOpakowania_Weighing);
            this.relationMagazynyDST_Weighing = new global::System.Data.DataRelation("MagazynyDST_Weighing", new global::System.Data.DataColumn[] {
                        this.tableMagazyny.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDMagDstColumn}, false);
            this.Relations.Add(this.relationMagazynyDST_Weighing);
            this.relationMagazynySRC_Weighing = new global::System.Data.DataRelation("MagazynySRC_Weighing", new global::System.Data.DataColumn[] {
                        this.tableMagazyny.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDMagSrcColumn}, false);
            this.Relations.Add(this.relationMagazynySRC_Weighing);
            this.relationAssortment_Weighing = new global::System.Data.DataRelation("Assortment_Weighing", new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDTowarColumn}, false);
            this.Relations.Add(this.relationAssortment_Weighing);
            this.relationDictPermission_Operatorzy = new global::System.Data.DataRelation("DictPermission_Operatorzy", new global::System.Data.DataColumn[] {
                        this.tableDictPermission.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDPermissionColumn}, false);
            this.Relations.Add(this.relationDictPermission_Operatorzy);
            this.relationDictLanguage_Operatorzy = new global::System.Data.DataRelation("DictLanguage_Operatorzy", new global::System.Data.DataColumn[] {
                        this.tableDictLanguage.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDLanguageColumn}, false);
            this.Relations.Add(this.relationDictLanguage_Operatorzy);
            this.relationDictUnitAct_Weighing = new global::System.Data.DataRelation("DictUnitAct_Weighing", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDActualUnitColumn}, false);
            this.Relations.Add(this.relationDictUnitAct_Weighing);
            this.relationDictUnitCal_Weighing = new global::System.Data.DataRelation("DictUnitCal_Weighing", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDCalibrationUnitColumn}, false);
            this.Relations.Add(this.relationDictUnitCal_Weighing);
            this.relationOperatorzy_Weighing = new global::System.Data.DataRelation("Operatorzy_Weighing", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDOperatorColumn}, false);
            this.Relations.Add(this.relationOperatorzy_Weighing);
            this.relationEtykiety_Assortment = new global::System.Data.DataRelation("Etykiety_Assortment", new global::System.Data.DataColumn[] {
                        this.tableEtykiety.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDEtykColumn}, false);
            this.Relations.Add(this.relationEtykiety_Assortment);
            this.relationEtykietyZ_Assortment = new global::System.Data.DataRelation("EtykietyZ_Assortment", new global::System.Data.DataColumn[] {
                        this.tableEtykiety.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDEtykZColumn}, false);
            this.Relations.Add(this.relationEtykietyZ_Assortment);
            this.relationEtykietyZZ_Assortment = new global::System.Data.DataRelation("EtykietyZZ_Assortment", new global::System.Data.DataColumn[] {
                        this.tableEtykiety.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDEtykZZColumn}, false);
            this.Relations.Add(this.relationEtykietyZZ_Assortment);
            this.relationDictDensityMethod_GestoscReports = new global::System.Data.DataRelation("DictDensityMethod_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableDictDensityMethod.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDDensityMethodColumn}, false);
            this.Relations.Add(this.relationDictDensityMethod_GestoscReports);
            this.relationDictDensityUnit_GestoscReports = new global::System.Data.DataRelation("DictDensityUnit_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableDictDensityUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDDensityUnitColumn}, false);
            this.Relations.Add(this.relationDictDensityUnit_GestoscReports);
            this.relationDictFluid_GestoscReports = new global::System.Data.DataRelation("DictFluid_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableDictFluid.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDFluidColumn}, false);
            this.Relations.Add(this.relationDictFluid_GestoscReports);
            this.relationAssortment_GestoscReports = new global::System.Data.DataRelation("Assortment_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDTowarColumn}, false);
            this.Relations.Add(this.relationAssortment_GestoscReports);
            this.relationOperatorzy_GestoscReports = new global::System.Data.DataRelation("Operatorzy_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDOperColumn}, false);
            this.Relations.Add(this.relationOperatorzy_GestoscReports);
            this.relationWeighing1_GestoscReports = new global::System.Data.DataRelation("Weighing1_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDWazenie1Column}, false);
            this.Relations.Add(this.relationWeighing1_GestoscReports);
            this.relationWeighing2_GestoscReports = new global::System.Data.DataRelation("Weighing2_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDWazenie2Column}, false);
            this.Relations.Add(this.relationWeighing2_GestoscReports);
            this.relationWeighing3_GestoscReports = new global::System.Data.DataRelation("Weighing3_GestoscReports", new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableGestoscReports.IDWazenie3Column}, false);
            this.Relations.Add(this.relationWeighing3_GestoscReports);
            this.relationDictMode_Weighing = new global::System.Data.DataRelation("DictMode_Weighing", new global::System.Data.DataColumn[] {
                        this.tableDictMode.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDModeColumn}, false);
            this.Relations.Add(this.relationDictMode_Weighing);
            this.relationDictWsUnit_Assortment = new global::System.Data.DataRelation("DictWsUnit_Assortment", new global::System.Data.DataColumn[] {
                        this.tableDictWsUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDWsUnitColumn}, false);
            this.Relations.Add(this.relationDictWsUnit_Assortment);
            this.relationAssortment_TabletkarkaKontrola = new global::System.Data.DataRelation("Assortment_TabletkarkaKontrola", new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableTabletkarkaKontrola.IDTowarColumn}, false);
            this.Relations.Add(this.relationAssortment_TabletkarkaKontrola);
            this.relationDictStatusKontrolaTabl_TabletkarkaKontrola = new global::System.Data.DataRelation("DictStatusKontrolaTabl_TabletkarkaKontrola", new global::System.Data.DataColumn[] {
                        this.tableDictStatusKontrolaTabl.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableTabletkarkaKontrola.IDStatusColumn}, false);
            this.Relations.Add(this.relationDictStatusKontrolaTabl_TabletkarkaKontrola);
            this.relationOperatorzy_TabletkarkaKontrola = new global::System.Data.DataRelation("Operatorzy_TabletkarkaKontrola", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableTabletkarkaKontrola.IDOperatorColumn}, false);
            this.Relations.Add(this.relationOperatorzy_TabletkarkaKontrola);
            this.relationDictPipetteType_Pipety = new global::System.Data.DataRelation("DictPipetteType_Pipety", new global::System.Data.DataColumn[] {
                        this.tableDictPipetteType.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tablePipety.IDPipetteTypeColumn}, false);
            this.Relations.Add(this.relationDictPipetteType_Pipety);
            this.relationDictVolumeType_Pipety = new global::System.Data.DataRelation("DictVolumeType_Pipety", new global::System.Data.DataColumn[] {
                        this.tableDictVolumeType.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tablePipety.IDVolumeTypeColumn}, false);
            this.Relations.Add(this.relationDictVolumeType_Pipety);
            this.relationKontrahenci_WazRoznSeria = new global::System.Data.DataRelation("Kontrahenci_WazRoznSeria", new global::System.Data.DataColumn[] {
                        this.tableKontrahenci.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWazRoznSeria.IDKlientaColumn}, false);
            this.Relations.Add(this.relationKontrahenci_WazRoznSeria);
            this.relationOperatorzy_KalibracjePipet = new global::System.Data.DataRelation("Operatorzy_KalibracjePipet", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKalibracjePipet.IDOperColumn}, false);
            this.Relations.Add(this.relationOperatorzy_KalibracjePipet);
            this.relationKontrahenci_KalibracjePipet = new global::System.Data.DataRelation("Kontrahenci_KalibracjePipet", new global::System.Data.DataColumn[] {
                        this.tableKontrahenci.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKalibracjePipet.IDKontrahentColumn}, false);
            this.Relations.Add(this.relationKontrahenci_KalibracjePipet);
            this.relationPipety_KalibracjePipet = new global::System.Data.DataRelation("Pipety_KalibracjePipet", new global::System.Data.DataColumn[] {
                        this.tablePipety.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKalibracjePipet.IDPipetyColumn}, false);
            this.Relations.Add(this.relationPipety_KalibracjePipet);
            this.relationDictPipetteControlResult_KalibracjePipet = new global::System.Data.DataRelation("DictPipetteControlResult_KalibracjePipet", new global::System.Data.DataColumn[] {
                        this.tableDictPipetteControlResult.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKalibracjePipet.IDStatusColumn}, false);
            this.Relations.Add(this.relationDictPipetteControlResult_KalibracjePipet);
            this.relationDictTypKontroliKTP_KontroleKTP = new global::System.Data.DataRelation("DictTypKontroliKTP_KontroleKTP", new global::System.Data.DataColumn[] {
                        this.tableDictTypKontroliKTP.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKontroleKTP.IDTypKontroliColumn}, false);
            this.Relations.Add(this.relationDictTypKontroliKTP_KontroleKTP);
            this.relationDictStatusKontroliKTP_KontroleKTP = new global::System.Data.DataRelation("DictStatusKontroliKTP_KontroleKTP", new global::System.Data.DataColumn[] {
                        this.tableDictStatusKontroliKTP.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKontroleKTP.IDStatusKontroliColumn}, false);
            this.Relations.Add(this.relationDictStatusKontroliKTP_KontroleKTP);
            this.relationDictStatusKontroliKTP_SrednieTaryKTP = new global::System.Data.DataRelation("DictStatusKontroliKTP_SrednieTaryKTP", new global::System.Data.DataColumn[] {
                        this.tableDictStatusKontroliKTP.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableSrednieTaryKTP.IDStatusKontroliKTPColumn}, false);
            this.Relations.Add(this.relationDictStatusKontroliKTP_SrednieTaryKTP);
            this.relationDictUnit_KontroleKTP = new global::System.Data.DataRelation("DictUnit_KontroleKTP", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableKontroleKTP.IDUnitColumn}, false);
            this.Relations.Add(this.relationDictUnit_KontroleKTP);
            this.relationAssortment_SkladnikiReceptury = new global::System.Data.DataRelation("Assortment_SkladnikiReceptury", new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableSkladnikiReceptury.IDTowarColumn}, false);
            this.Relations.Add(this.relationAssortment_SkladnikiReceptury);
            this.relationReceptury_RaportyReceptur = new global::System.Data.DataRelation("Receptury_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableReceptury.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDRecepturaColumn}, false);
            this.Relations.Add(this.relationReceptury_RaportyReceptur);
            this.relationOperatorzy_RaportyReceptur = new global::System.Data.DataRelation("Operatorzy_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDOperColumn}, false);
            this.Relations.Add(this.relationOperatorzy_RaportyReceptur);
            this.relationKontrahenci_RaportyReceptur = new global::System.Data.DataRelation("Kontrahenci_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableKontrahenci.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDKontrahColumn}, false);
            this.Relations.Add(this.relationKontrahenci_RaportyReceptur);
            this.relationDictStatusReceptury_RaportyReceptur = new global::System.Data.DataRelation("DictStatusReceptury_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableDictStatusReceptury.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDStatusRecepturyColumn}, false);
            this.Relations.Add(this.relationDictStatusReceptury_RaportyReceptur);
            this.relationMagazyny_RaportyReceptur = new global::System.Data.DataRelation("Magazyny_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableMagazyny.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDMagazynColumn}, false);
            this.Relations.Add(this.relationMagazyny_RaportyReceptur);
            this.relationWeighing_RaportyReceptur = new global::System.Data.DataRelation("Weighing_RaportyReceptur", new global::System.Data.DataColumn[] {
                        this.tableWeighing.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportyReceptur.IDPierwszegoWazeniaColumn}, false);
            this.Relations.Add(this.relationWeighing_RaportyReceptur);
            this.relationDictUnit_MikroWazenie = new global::System.Data.DataRelation("DictUnit_MikroWazenie", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMikroWazenia.CurrUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_MikroWazenie);
            this.relationDictUnit_MikroWazenie1 = new global::System.Data.DataRelation("DictUnit_MikroWazenie1", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMikroWazenia.CalibUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_MikroWazenie1);
            this.relationDictMicroWeightStatus_MikroWazenie = new global::System.Data.DataRelation("DictMicroWeightStatus_MikroWazenie", new global::System.Data.DataColumn[] {
                        this.tableDictMicroWeightStatus.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableMikroWazenia.IDStatusColumn}, false);
            this.Relations.Add(this.relationDictMicroWeightStatus_MikroWazenie);
            this.relationDictWSProfilTyp_UstawieniaSuszenia = new global::System.Data.DataRelation("DictWSProfilTyp_UstawieniaSuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictWSProfilTyp.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUstawieniaSuszenia.ProfilTypIDColumn}, false);
            this.Relations.Add(this.relationDictWSProfilTyp_UstawieniaSuszenia);
            this.relationDictWSSposobZakonczenia_UstawieniaSuszenia = new global::System.Data.DataRelation("DictWSSposobZakonczenia_UstawieniaSuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictWSSposobZakonczenia.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUstawieniaSuszenia.EndSposobIDColumn}, false);
            this.Relations.Add(this.relationDictWSSposobZakonczenia_UstawieniaSuszenia);
            this.relationDictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia = new global::System.Data.DataRelation("DictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictWSKontrolaMasyPoczatkowej.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUstawieniaSuszenia.IDWSKontrolaMasyPoczColumn}, false);
            this.Relations.Add(this.relationDictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia);
            this.relationDictWsUnit_UstawieniaSuszenia = new global::System.Data.DataRelation("DictWsUnit_UstawieniaSuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictWsUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableUstawieniaSuszenia.IDWSUnitColumn}, false);
            this.Relations.Add(this.relationDictWsUnit_UstawieniaSuszenia);
            this.relationDictUnit_RaportySuszenia = new global::System.Data.DataRelation("DictUnit_RaportySuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.CurrStartUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_RaportySuszenia);
            this.relationDictUnit_RaportySuszenia1 = new global::System.Data.DataRelation("DictUnit_RaportySuszenia1", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.CalibrStartUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_RaportySuszenia1);
            this.relationDictUnit_RaportySuszenia2 = new global::System.Data.DataRelation("DictUnit_RaportySuszenia2", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.CurrStopUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_RaportySuszenia2);
            this.relationDictUnit_RaportySuszenia3 = new global::System.Data.DataRelation("DictUnit_RaportySuszenia3", new global::System.Data.DataColumn[] {
                        this.tableDictUnit.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.CalibrStopUnitIDColumn}, false);
            this.Relations.Add(this.relationDictUnit_RaportySuszenia3);
            this.relationOperatorzy_RaportySuszenia = new global::System.Data.DataRelation("Operatorzy_RaportySuszenia", new global::System.Data.DataColumn[] {
                        this.tableOperatorzy.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.IDOperColumn}, false);
            this.Relations.Add(this.relationOperatorzy_RaportySuszenia);
            this.relationAssortment_RaportySuszenia = new global::System.Data.DataRelation("Assortment_RaportySuszenia", new global::System.Data.DataColumn[] {
                        this.tableAssortment.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.IDTowarColumn}, false);
            this.Relations.Add(this.relationAssortment_RaportySuszenia);
            this.relationProgramSuszenia_RaportySuszenia = new global::System.Data.DataRelation("ProgramSuszenia_RaportySuszenia", new global::System.Data.DataColumn[] {
                        this.tableProgramSuszenia.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.IDProgramSuszeniaColumn}, false);
            this.Relations.Add(this.relationProgramSuszenia_RaportySuszenia);
            this.relationDictWSStatus_RaportySuszenia = new global::System.Data.DataRelation("DictWSStatus_RaportySuszenia", new global::System.Data.DataColumn[] {
                        this.tableDictWSStatus.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableRaportySuszenia.IDWSStatusColumn}, false);
            this.Relations.Add(this.relationDictWSStatus_RaportySuszenia);
            this.relationDictWazRoznStatusProbki_WazRoznProbka = new global::System.Data.DataRelation("DictWazRoznStatusProbki_WazRoznProbka", new global::System.Data.DataColumn[] {
                        this.tableDictWazRoznStatusProbki.IDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWazRoznProbka.IDWazRoznStatusProbkiColumn}, false);
            this.Relations.Add(this.relationDictWazRoznStatusProbki_WazRoznProbka);
        }
    }
}

#pragma warning restore 1591
