namespace Rendatro.Messaging.Y2.DB {
    public partial class Y2Dataset : global::System.Data.DataSet, IY2DatabaseAccess {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableAssortment = ((AssortmentDataTable)(base.Tables["Assortment"]));
            if ((initTable == true)) {
                if ((this.tableAssortment != null)) {
                    this.tableAssortment.InitVars();
                }
            }
            this.tableDictKtpMode = ((DictKtpModeDataTable)(base.Tables["DictKtpMode"]));
            if ((initTable == true)) {
                if ((this.tableDictKtpMode != null)) {
                    this.tableDictKtpMode.InitVars();
                }
            }
            this.tableDictKtpUnit = ((DictKtpUnitDataTable)(base.Tables["DictKtpUnit"]));
            if ((initTable == true)) {
                if ((this.tableDictKtpUnit != null)) {
                    this.tableDictKtpUnit.InitVars();
                }
            }
            this.tableWeighing = ((WeighingDataTable)(base.Tables["Weighing"]));
            if ((initTable == true)) {
                if ((this.tableWeighing != null)) {
                    this.tableWeighing.InitVars();
                }
            }
            this.tableDictUnit = ((DictUnitDataTable)(base.Tables["DictUnit"]));
            if ((initTable == true)) {
                if ((this.tableDictUnit != null)) {
                    this.tableDictUnit.InitVars();
                }
            }
            this.tableDictLandrynki = ((DictLandrynkiDataTable)(base.Tables["DictLandrynki"]));
            if ((initTable == true)) {
                if ((this.tableDictLandrynki != null)) {
                    this.tableDictLandrynki.InitVars();
                }
            }
            this.tableDictStatusWypoziomowania = ((DictStatusWypoziomowaniaDataTable)(base.Tables["DictStatusWypoziomowania"]));
            if ((initTable == true)) {
                if ((this.tableDictStatusWypoziomowania != null)) {
                    this.tableDictStatusWypoziomowania.InitVars();
                }
            }
            this.tableKontrahenci = ((KontrahenciDataTable)(base.Tables["Kontrahenci"]));
            if ((initTable == true)) {
                if ((this.tableKontrahenci != null)) {
                    this.tableKontrahenci.InitVars();
                }
            }
            this.tableOpakowania = ((OpakowaniaDataTable)(base.Tables["Opakowania"]));
            if ((initTable == true)) {
                if ((this.tableOpakowania != null)) {
                    this.tableOpakowania.InitVars();
                }
            }
            this.tableMagazyny = ((MagazynyDataTable)(base.Tables["Magazyny"]));
            if ((initTable == true)) {
                if ((this.tableMagazyny != null)) {
                    this.tableMagazyny.InitVars();
                }
            }
            this.tableZmienneUniw = ((ZmienneUniwDataTable)(base.Tables["ZmienneUniw"]));
            if ((initTable == true)) {
                if ((this.tableZmienneUniw != null)) {
                    this.tableZmienneUniw.InitVars();
                }
            }
            this.tableOperatorzy = ((OperatorzyDataTable)(base.Tables["Operatorzy"]));
            if ((initTable == true)) {
                if ((this.tableOperatorzy != null)) {
                    this.tableOperatorzy.InitVars();
                }
            }
            this.tableDictPermission = ((DictPermissionDataTable)(base.Tables["DictPermission"]));
            if ((initTable == true)) {
                if ((this.tableDictPermission != null)) {
                    this.tableDictPermission.InitVars();
                }
            }
            this.tableDictLanguage = ((DictLanguageDataTable)(base.Tables["DictLanguage"]));
            if ((initTable == true)) {
                if ((this.tableDictLanguage != null)) {
                    this.tableDictLanguage.InitVars();
                }
            }
            this.tableWarunkiSrodowiskowe = ((WarunkiSrodowiskoweDataTable)(base.Tables["WarunkiSrodowiskowe"]));
            if ((initTable == true)) {
                if ((this.tableWarunkiSrodowiskowe != null)) {
                    this.tableWarunkiSrodowiskowe.InitVars();
                }
            }
            this.tableEtykiety = ((EtykietyDataTable)(base.Tables["Etykiety"]));
            if ((initTable == true)) {
                if ((this.tableEtykiety != null)) {
                    this.tableEtykiety.InitVars();
                }
            }
            this.tableGestoscReports = ((GestoscReportsDataTable)(base.Tables["GestoscReports"]));
            if ((initTable == true)) {
                if ((this.tableGestoscReports != null)) {
                    this.tableGestoscReports.InitVars();
                }
            }
            this.tableDictDensityMethod = ((DictDensityMethodDataTable)(base.Tables["DictDensityMethod"]));
            if ((initTable == true)) {
                if ((this.tableDictDensityMethod != null)) {
                    this.tableDictDensityMethod.InitVars();
                }
            }
            this.tableDictFluid = ((DictFluidDataTable)(base.Tables["DictFluid"]));
            if ((initTable == true)) {
                if ((this.tableDictFluid != null)) {
                    this.tableDictFluid.InitVars();
                }
            }
            this.tableDictDensityUnit = ((DictDensityUnitDataTable)(base.Tables["DictDensityUnit"]));
            if ((initTable == true)) {
                if ((this.tableDictDensityUnit != null)) {
                    this.tableDictDensityUnit.InitVars();
                }
            }
            this.tableDictStatusKontrolaTabl = ((DictStatusKontrolaTablDataTable)(base.Tables["DictStatusKontrolaTabl"]));
            if ((initTable == true)) {
                if ((this.tableDictStatusKontrolaTabl != null)) {
                    this.tableDictStatusKontrolaTabl.InitVars();
                }
            }
            this.tableDictMode = ((DictModeDataTable)(base.Tables["DictMode"]));
            if ((initTable == true)) {
                if ((this.tableDictMode != null)) {
                    this.tableDictMode.InitVars();
                }
            }
            this.tableDictWsUnit = ((DictWsUnitDataTable)(base.Tables["DictWsUnit"]));
            if ((initTable == true)) {
                if ((this.tableDictWsUnit != null)) {
                    this.tableDictWsUnit.InitVars();
                }
            }
            this.tableTabletkarkaKontrola = ((TabletkarkaKontrolaDataTable)(base.Tables["TabletkarkaKontrola"]));
            if ((initTable == true)) {
                if ((this.tableTabletkarkaKontrola != null)) {
                    this.tableTabletkarkaKontrola.InitVars();
                }
            }
            this.tableDictPipetteType = ((DictPipetteTypeDataTable)(base.Tables["DictPipetteType"]));
            if ((initTable == true)) {
                if ((this.tableDictPipetteType != null)) {
                    this.tableDictPipetteType.InitVars();
                }
            }
            this.tableDictVolumeType = ((DictVolumeTypeDataTable)(base.Tables["DictVolumeType"]));
            if ((initTable == true)) {
                if ((this.tableDictVolumeType != null)) {
                    this.tableDictVolumeType.InitVars();
                }
            }
            this.tablePipety = ((PipetyDataTable)(base.Tables["Pipety"]));
            if ((initTable == true)) {
                if ((this.tablePipety != null)) {
                    this.tablePipety.InitVars();
                }
            }
            this.tableWazRoznSeria = ((WazRoznSeriaDataTable)(base.Tables["WazRoznSeria"]));
            if ((initTable == true)) {
                if ((this.tableWazRoznSeria != null)) {
                    this.tableWazRoznSeria.InitVars();
                }
            }
            this.tableKalibracjePipet = ((KalibracjePipetDataTable)(base.Tables["KalibracjePipet"]));
            if ((initTable == true)) {
                if ((this.tableKalibracjePipet != null)) {
                    this.tableKalibracjePipet.InitVars();
                }
            }
            this.tableDictPipetteControlResult = ((DictPipetteControlResultDataTable)(base.Tables["DictPipetteControlResult"]));
            if ((initTable == true)) {
                if ((this.tableDictPipetteControlResult != null)) {
                    this.tableDictPipetteControlResult.InitVars();
                }
            }
            this.tableDictStatusKontroliKTP = ((DictStatusKontroliKTPDataTable)(base.Tables["DictStatusKontroliKTP"]));
            if ((initTable == true)) {
                if ((this.tableDictStatusKontroliKTP != null)) {
                    this.tableDictStatusKontroliKTP.InitVars();
                }
            }
            this.tableKontroleKTP = ((KontroleKTPDataTable)(base.Tables["KontroleKTP"]));
            if ((initTable == true)) {
                if ((this.tableKontroleKTP != null)) {
                    this.tableKontroleKTP.InitVars();
                }
            }
            this.tableDictTypKontroliKTP = ((DictTypKontroliKTPDataTable)(base.Tables["DictTypKontroliKTP"]));
            if ((initTable == true)) {
                if ((this.tableDictTypKontroliKTP != null)) {
                    this.tableDictTypKontroliKTP.InitVars();
                }
            }
            this.tableSrednieTaryKTP = ((SrednieTaryKTPDataTable)(base.Tables["SrednieTaryKTP"]));
            if ((initTable == true)) {
                if ((this.tableSrednieTaryKTP != null)) {
                    this.tableSrednieTaryKTP.InitVars();
                }
            }
            this.tableSkladnikiReceptury = ((SkladnikiRecepturyDataTable)(base.Tables["SkladnikiReceptury"]));
            if ((initTable == true)) {
                if ((this.tableSkladnikiReceptury != null)) {
                    this.tableSkladnikiReceptury.InitVars();
                }
            }
            this.tableReceptury = ((RecepturyDataTable)(base.Tables["Receptury"]));
            if ((initTable == true)) {
                if ((this.tableReceptury != null)) {
                    this.tableReceptury.InitVars();
                }
            }
            this.tableDictStatusReceptury = ((DictStatusRecepturyDataTable)(base.Tables["DictStatusReceptury"]));
            if ((initTable == true)) {
                if ((this.tableDictStatusReceptury != null)) {
                    this.tableDictStatusReceptury.InitVars();
                }
            }
            this.tableRaportyReceptur = ((RaportyRecepturDataTable)(base.Tables["RaportyReceptur"]));
            if ((initTable == true)) {
                if ((this.tableRaportyReceptur != null)) {
                    this.tableRaportyReceptur.InitVars();
                }
            }
            this.tableDictMicroWeightStatus = ((DictMicroWeightStatusDataTable)(base.Tables["DictMicroWeightStatus"]));
            if ((initTable == true)) {
                if ((this.tableDictMicroWeightStatus != null)) {
                    this.tableDictMicroWeightStatus.InitVars();
                }
            }
            this.tableMikroWazenia = ((MikroWazeniaDataTable)(base.Tables["MikroWazenia"]));
            if ((initTable == true)) {
                if ((this.tableMikroWazenia != null)) {
                    this.tableMikroWazenia.InitVars();
                }
            }
            this.tableRaportySuszenia = ((RaportySuszeniaDataTable)(base.Tables["RaportySuszenia"]));
            if ((initTable == true)) {
                if ((this.tableRaportySuszenia != null)) {
                    this.tableRaportySuszenia.InitVars();
                }
            }
            this.tableUstawieniaSuszenia = ((UstawieniaSuszeniaDataTable)(base.Tables["UstawieniaSuszenia"]));
            if ((initTable == true)) {
                if ((this.tableUstawieniaSuszenia != null)) {
                    this.tableUstawieniaSuszenia.InitVars();
                }
            }
            this.tableProgramSuszenia = ((ProgramSuszeniaDataTable)(base.Tables["ProgramSuszenia"]));
            if ((initTable == true)) {
                if ((this.tableProgramSuszenia != null)) {
                    this.tableProgramSuszenia.InitVars();
                }
            }
            this.tableDictWSStatus = ((DictWSStatusDataTable)(base.Tables["DictWSStatus"]));
            if ((initTable == true)) {
                if ((this.tableDictWSStatus != null)) {
                    this.tableDictWSStatus.InitVars();
                }
            }
            this.tableDictWSProfilTyp = ((DictWSProfilTypDataTable)(base.Tables["DictWSProfilTyp"]));
            if ((initTable == true)) {
                if ((this.tableDictWSProfilTyp != null)) {
                    this.tableDictWSProfilTyp.InitVars();
                }
            }
            this.tableDictWSSposobZakonczenia = ((DictWSSposobZakonczeniaDataTable)(base.Tables["DictWSSposobZakonczenia"]));
            if ((initTable == true)) {
                if ((this.tableDictWSSposobZakonczenia != null)) {
                    this.tableDictWSSposobZakonczenia.InitVars();
                }
            }
            this.tableDictWSKontrolaMasyPoczatkowej = ((DictWSKontrolaMasyPoczatkowejDataTable)(base.Tables["DictWSKontrolaMasyPoczatkowej"]));
            if ((initTable == true)) {
                if ((this.tableDictWSKontrolaMasyPoczatkowej != null)) {
                    this.tableDictWSKontrolaMasyPoczatkowej.InitVars();
                }
            }
            this.tablePipetVolumes = ((PipetVolumesDataTable)(base.Tables["PipetVolumes"]));
            if ((initTable == true)) {
                if ((this.tablePipetVolumes != null)) {
                    this.tablePipetVolumes.InitVars();
                }
            }
            this.tableWazRoznProbka = ((WazRoznProbkaDataTable)(base.Tables["WazRoznProbka"]));
            if ((initTable == true)) {
                if ((this.tableWazRoznProbka != null)) {
                    this.tableWazRoznProbka.InitVars();
                }
            }
            this.tableDictWazRoznStatusProbki = ((DictWazRoznStatusProbkiDataTable)(base.Tables["DictWazRoznStatusProbki"]));
            if ((initTable == true)) {
                if ((this.tableDictWazRoznStatusProbki != null)) {
                    this.tableDictWazRoznStatusProbki.InitVars();
                }
            }
            this.relationDictKtpModes_Assortment = this.Relations["DictKtpModes_Assortment"];
            this.relationDictKtpUnits_Assortment = this.Relations["DictKtpUnits_Assortment"];
            this.relationDictLandrynki_Weighing = this.Relations["DictLandrynki_Weighing"];
            this.relationDictStatusWypoziomowania_Weighing = this.Relations["DictStatusWypoziomowania_Weighing"];
            this.relationKontrahenci_Weighing = this.Relations["Kontrahenci_Weighing"];
            this.relationOpakowania_Weighing = this.Relations["Opakowania_Weighing"];
            this.relationMagazynyDST_Weighing = this.Relations["MagazynyDST_Weighing"];
            this.relationMagazynySRC_Weighing = this.Relations["MagazynySRC_Weighing"];
            this.relationAssortment_Weighing = this.Relations["Assortment_Weighing"];
            this.relationDictPermission_Operatorzy = this.Relations["DictPermission_Operatorzy"];
            this.relationDictLanguage_Operatorzy = this.Relations["DictLanguage_Operatorzy"];
            this.relationDictUnitAct_Weighing = this.Relations["DictUnitAct_Weighing"];
            this.relationDictUnitCal_Weighing = this.Relations["DictUnitCal_Weighing"];
            this.relationOperatorzy_Weighing = this.Relations["Operatorzy_Weighing"];
            this.relationEtykiety_Assortment = this.Relations["Etykiety_Assortment"];
            this.relationEtykietyZ_Assortment = this.Relations["EtykietyZ_Assortment"];
            this.relationEtykietyZZ_Assortment = this.Relations["EtykietyZZ_Assortment"];
            this.relationDictDensityMethod_GestoscReports = this.Relations["DictDensityMethod_GestoscReports"];
            this.relationDictDensityUnit_GestoscReports = this.Relations["DictDensityUnit_GestoscReports"];
            this.relationDictFluid_GestoscReports = this.Relations["DictFluid_GestoscReports"];
            this.relationAssortment_GestoscReports = this.Relations["Assortment_GestoscReports"];
            this.relationOperatorzy_GestoscReports = this.Relations["Operatorzy_GestoscReports"];
            this.relationWeighing1_GestoscReports = this.Relations["Weighing1_GestoscReports"];
            this.relationWeighing2_GestoscReports = this.Relations["Weighing2_GestoscReports"];
            this.relationWeighing3_GestoscReports = this.Relations["Weighing3_GestoscReports"];
            this.relationDictMode_Weighing = this.Relations["DictMode_Weighing"];
            this.relationDictWsUnit_Assortment = this.Relations["DictWsUnit_Assortment"];
            this.relationAssortment_TabletkarkaKontrola = this.Relations["Assortment_TabletkarkaKontrola"];
            this.relationDictStatusKontrolaTabl_TabletkarkaKontrola = this.Relations["DictStatusKontrolaTabl_TabletkarkaKontrola"];
            this.relationOperatorzy_TabletkarkaKontrola = this.Relations["Operatorzy_TabletkarkaKontrola"];
            this.relationDictPipetteType_Pipety = this.Relations["DictPipetteType_Pipety"];
            this.relationDictVolumeType_Pipety = this.Relations["DictVolumeType_Pipety"];
            this.relationKontrahenci_WazRoznSeria = this.Relations["Kontrahenci_WazRoznSeria"];
            this.relationOperatorzy_KalibracjePipet = this.Relations["Operatorzy_KalibracjePipet"];
            this.relationKontrahenci_KalibracjePipet = this.Relations["Kontrahenci_KalibracjePipet"];
            this.relationPipety_KalibracjePipet = this.Relations["Pipety_KalibracjePipet"];
            this.relationDictPipetteControlResult_KalibracjePipet = this.Relations["DictPipetteControlResult_KalibracjePipet"];
            this.relationDictTypKontroliKTP_KontroleKTP = this.Relations["DictTypKontroliKTP_KontroleKTP"];
            this.relationDictStatusKontroliKTP_KontroleKTP = this.Relations["DictStatusKontroliKTP_KontroleKTP"];
            this.relationDictStatusKontroliKTP_SrednieTaryKTP = this.Relations["DictStatusKontroliKTP_SrednieTaryKTP"];
            this.relationDictUnit_KontroleKTP = this.Relations["DictUnit_KontroleKTP"];
            this.relationAssortment_SkladnikiReceptury = this.Relations["Assortment_SkladnikiReceptury"];
            this.relationReceptury_RaportyReceptur = this.Relations["Receptury_RaportyReceptur"];
            this.relationOperatorzy_RaportyReceptur = this.Relations["Operatorzy_RaportyReceptur"];
            this.relationKontrahenci_RaportyReceptur = this.Relations["Kontrahenci_RaportyReceptur"];
            this.relationDictStatusReceptury_RaportyReceptur = this.Relations["DictStatusReceptury_RaportyReceptur"];
            this.relationMagazyny_RaportyReceptur = this.Relations["Magazyny_RaportyReceptur"];
            this.relationWeighing_RaportyReceptur = this.Relations["Weighing_RaportyReceptur"];
            this.relationDictUnit_MikroWazenie = this.Relations["DictUnit_MikroWazenie"];
            this.relationDictUnit_MikroWazenie1 = this.Relations["DictUnit_MikroWazenie1"];
            this.relationDictMicroWeightStatus_MikroWazenie = this.Relations["DictMicroWeightStatus_MikroWazenie"];
            this.relationDictWSProfilTyp_UstawieniaSuszenia = this.Relations["DictWSProfilTyp_UstawieniaSuszenia"];
            this.relationDictWSSposobZakonczenia_UstawieniaSuszenia = this.Relations["DictWSSposobZakonczenia_UstawieniaSuszenia"];
            this.relationDictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia = this.Relations["DictWSKontrolaMasyPoczatkowej_UstawieniaSuszenia"];
            this.relationDictWsUnit_UstawieniaSuszenia = this.Relations["DictWsUnit_UstawieniaSuszenia"];
            this.relationDictUnit_RaportySuszenia = this.Relations["DictUnit_RaportySuszenia"];
            this.relationDictUnit_RaportySuszenia1 = this.Relations["DictUnit_RaportySuszenia1"];
            this.relationDictUnit_RaportySuszenia2 = this.Relations["DictUnit_RaportySuszenia2"];
            this.relationDictUnit_RaportySuszenia3 = this.Relations["DictUnit_RaportySuszenia3"];
            this.relationOperatorzy_RaportySuszenia = this.Relations["Operatorzy_RaportySuszenia"];
            this.relationAssortment_RaportySuszenia = this.Relations["Assortment_RaportySuszenia"];
            this.relationProgramSuszenia_RaportySuszenia = this.Relations["ProgramSuszenia_RaportySuszenia"];
            this.relationDictWSStatus_RaportySuszenia = this.Relations["DictWSStatus_RaportySuszenia"];
            this.relationDictWazRoznStatusProbki_WazRoznProbka = this.Relations["DictWazRoznStatusProbki_WazRoznProbka"];
        }
    }
}
#pragma warning restore 1591
