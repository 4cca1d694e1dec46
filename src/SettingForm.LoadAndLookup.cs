using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;

namespace Elletro
{
    public partial class SettingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fills every control from the current settings: Global (loaded from the area's config ini
        /// by UserControl1.LoadConfigIni) and, for the two percent values Global keeps rounded, the
        /// config ini itself.
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // 프로젝트
            LoadProjectInfoIni();
            txt_projectName.Text = Global.strProjectName;
            txt_address.Text = Global.strAddress;
            txt_usage.Text = Global.strUsage;
            txt_floorArea.Text = Global.strFloorArea;
            txt_scale.Text = Global.strScale;
            txt_agency.Text = Global.strAgency;
            txt_manager.Text = Global.strManager;
            txt_managerPhone.Text = Global.strManagerPhone;
            SetComboIdx(cmb_designStep, Global.nDesignStep);
            DateTime dtProject;
            dateTimePicker1.Value = DateTime.TryParse(Global.strProjectDate, out dtProject) ? dtProject : DateTime.Today;
            txt_designCompany.Text = Global.strDesignCompany;
            txt_implementCompany.Text = Global.strImplementCompany;
            txt_constructionCompany.Text = Global.strConstructionCompany;
            txt_worker.Text = Global.strProjectWorker;
            txt_note.Text = Global.strProjectNote;
            btn_searchProject.Enabled = Global.bErpAuth;

            // 내진 설계
            SetComboIdx(cmb_quakeLoadCalType, Global.nQuakeLoadCalTypeIdx);
            SetComboIdx(cmb_quakeZone, Global.nQuakeZoneIdx);
            SetComboIdx(cmb_groundType, Global.nGroundTypeIdx);
            SetComboIdx(cmb_rp, Global.nRpIdx);
            txt_buildingHeight.Text = Global.nBuildingHeight.ToString();
            SetComboIdx(cmb_heightType, Global.nCpIdx);
            listView_cp.Items.Clear();
            for (int i = 0; i < 5; i++)
            {
                double dRate = Global.nBuildingHeight > 0 ? Global.dArrCp[i, 0] / Global.nBuildingHeight : 0;
                string strType = Global.strArrHeightType != null && i < Global.strArrHeightType.Length ? Global.strArrHeightType[i] : "";
                listView_cp.Items.Add(new ListViewItem(new string[] { strType, Global.dArrCp[i, 0].ToString(),
                    dRate.ToString("0.00"), (1 + 2 * dRate).ToString("0.00"), "", Global.dArrCp[i, 1].ToString() }));
            }

            // 버팀대
            txt_quantity.Text = Global.nQuantity.ToString();
            chk_autoReSetBrace.Checked = Global.bAutoResetBrace;
            chk_autoInsertDetailView.Checked = Global.bAutoInsertDetailView;
            cmb_braceType.Text = Global.strBraceType;
            cmb_braceType2.Text = Global.strBraceType2;
            cmb_firePipeType.Text = Global.strFirePipeType;
            SetComboIdx(cmb_instAngle, Global.nInstAngleIdx);
            SetComboIdx(cmb_instAngle2, Global.nInstAngleIdx2);
            cmb_scale.Text = Global.nScale.ToString();
            cmb_supportFixtureType.Text = Global.strSupportFixtureType;
            cmb_supportFixtureLength.Text = Global.strSupportFixtureLength;
            cmb_anchorInstStruct.Text = Global.strAnchorInstStruct;
            cmb_anchorType.Text = Global.strAnchorType;
            cmb_anchorStandard.Text = Global.strAnchorStandard;
            cmb_anchorInstType.Text = Global.strAnchorInstType;
            SetCheckedIdx(Global.nArrangeBraceIdx, rdo_arrangeBrace0, rdo_arrangeBrace1, rdo_arrangeBrace2, rdo_arrangeBrace3);
            SetCheckedIdx(Global.nBraceVer, rdo_braceDrawType0, rdo_braceDrawType1);
            SetCheckedIdx(Global.nFixtureSymbolTypeIdx, rdo_fixtureSymbolType0, rdo_fixtureSymbolType1, rdo_fixtureSymbolType2);
            SetCheckedIdx(Global.nFixtureDirTypeIdx, rdo_fixtureType0, rdo_fixtureType1);

            // 일반
            txt_horMaxLength.Text = Global.dHorMaxLength.ToString();
            txt_verMaxLength.Text = Global.dVerMaxLength.ToString();
            txt_horDist.Text = Global.dHorDist.ToString();
            txt_nearDist.Text = Global.dNearDist.ToString();
            txt_valveDist.Text = Global.dValveDist.ToString();
            txt_ignoreCaliberLength.Text = Global.dIgnoreCaliberLength.ToString();
            // The file keeps the percent text; Global only its rounded fraction.
            txt_systematicBraceDist.Text = ReadConfigIni("SET_GENERAL", "SYSTEMATIC_BRACE_DIST", Math.Round(Global.dSystematicBraceDist * 100, 2).ToString());
            txt_jointDist.Text = ReadConfigIni("SET_GENERAL", "EARTHQUAKE_JOINT_DIST", Math.Round(Global.dJointDist * 100, 2).ToString());
            txt_fixtureOneWay.Text = Global.dFixtureOneWayDist.ToString();
            txt_fixtureTwoWay.Text = Global.dFixtureTwoWayDist.ToString();
            txt_fixtureNoHeader.Text = Global.dFixtureNoHeaderDist.ToString();
            txt_standingPipeLength.Text = Global.dStandingPipeLength.ToString();
            txt_mainLineGlobalWidth.Text = Global.dMainLineGlobalWidth.ToString();
            txt_branchLineGlobalWidth.Text = Global.dBranchLineGlobalWidth.ToString();
            txt_horInfluZoneHeight.Text = Global.dHorInfluZoneHeight.ToString();
            txt_verInfluZoneHeight.Text = Global.dVerInfluZoneHeight.ToString();
            txt_influZoneLineWidth.Text = Global.dInfluZoneLineWidth.ToString();
            txt_influZoneLineScale.Text = Global.dInfluZoneLineScale.ToString();
            txt_horInfluZoneDist.Text = Global.dHorInfluZoneDist.ToString();
            txt_verInfluZoneDist.Text = Global.dVerInfluZoneDist.ToString();
            txt_fixHorInfluZoneDist.Text = Global.dFixHorInfluZoneDist.ToString();
            txt_fixVerInfluZoneDist.Text = Global.dFixVerInfluZoneDist.ToString();
            txt_influZoneFixStartDist.Text = Global.dInfluZoneFixStartDist.ToString();
            txt_influZoneNumberScale.Text = Global.dInfluZoneNumScale.ToString();
            txt_dimScale.Text = Global.dDimScale.ToString();
            txt_horDimHeight.Text = Global.dHorDimHeight.ToString();
            txt_verDimHeight.Text = Global.dVerDimHeight.ToString();
            txt_comDimHeight.Text = Global.dComDimHeight.ToString();
            chk_createDim.Checked = Global.bCreateDim;
            chk_useMSDimStyle.Checked = Global.bUseMSDimStyle;
            chk_createBox.Checked = Global.bCreateInfluZoenBox;
            chk_useConnect.Checked = Global.bUseConnect;
            chk_influZoneNumberFixPosition.Checked = Global.bInfluZoneNumFixPosition;
            chk_influZoneNumberFixAngle.Checked = Global.bInfluZoneNumberFixAngle;
        }

        // The project whose info the Global project fields hold (set on load and after a save).
        private static string _strInfoProjectName = "";

        /// <summary>
        /// When the drawing's project is not the one Global holds (a new session, or another
        /// drawing), its fields are read from the project info ini SaveProjectInfoIni writes; an
        /// empty name or a missing file clears them. The file keeps no server id, so it is cleared.
        /// </summary>
        private void LoadProjectInfoIni()
        {
            if (Global.strProjectName == _strInfoProjectName) return;
            _strInfoProjectName = Global.strProjectName;
            string strPath = Constants.strProjectInfoFolderPath + Global.strProjectName.Replace(" ", "") + ".ini";
            bool bExist = Global.strProjectName != "" && File.Exists(strPath);
            Func<string, string> ini = strKey =>
            {
                StringBuilder sb = new StringBuilder(1024);
                if (!bExist) return "";
                GetPrivateProfileString("SET_PROJECT", strKey, "", sb, sb.Capacity, strPath);
                return sb.ToString().TrimEnd();
            };
            Global.strProjectId = "";
            Global.strAddress = ini("ADDRESS");
            Global.strUsage = ini("USAGE");
            Global.strFloorArea = ini("FLOORAREA");
            Global.strScale = ini("SCALE");
            Global.strAgency = ini("AGENCY");
            Global.strManager = ini("MANAGER");
            Global.strManagerPhone = ini("MANAGER_PHONE");
            int nStep;
            Global.nDesignStep = int.TryParse(ini("DESIGN_STEP"), out nStep) ? nStep : 0;
            Global.strProjectDate = ini("DATE");
            Global.strDesignCompany = ini("DESIGN_COMPANY");
            Global.strImplementCompany = ini("IMPLEMENT_COMPANY");
            Global.strConstructionCompany = ini("CONSTRUCTION_COMPANY");
            Global.strProjectWorker = ini("WORKER");
            Global.strProjectNote = ini("NOTE");
        }

        private string ReadConfigIni(string strSection, string strKey, string strDefault)
        {
            StringBuilder sb = new StringBuilder(256);
            string strPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + Global.strLocation + "\\" + Constants.strConfigIniFileName;
            GetPrivateProfileString(strSection, strKey, strDefault, sb, sb.Capacity, strPath);
            return sb.ToString();
        }

        private static void SetComboIdx(ComboBox cmb, int nIdx)
        {
            cmb.SelectedIndex = nIdx >= 0 && nIdx < cmb.Items.Count ? nIdx : -1;
        }

        // An index out of range checks the first button.
        private static void SetCheckedIdx(int nIdx, params RadioButton[] rdos)
        {
            rdos[nIdx >= 0 && nIdx < rdos.Length ? nIdx : 0].Checked = true;
        }

        // The index of the checked button, 0 when none is checked.
        private static int GetCheckedIdx(params RadioButton[] rdos)
        {
            return Math.Max(0, Array.FindIndex(rdos, r => r.Checked));
        }

        private int GetRdoArrangeBraceIdx()
        {
            return GetCheckedIdx(rdo_arrangeBrace0, rdo_arrangeBrace1, rdo_arrangeBrace2, rdo_arrangeBrace3);
        }

        private int GetRdoBraceDrawTypeIdx()
        {
            return GetCheckedIdx(rdo_braceDrawType0, rdo_braceDrawType1);
        }

        private int GetRdoFixtureSymbolTypeIdx()
        {
            return GetCheckedIdx(rdo_fixtureSymbolType0, rdo_fixtureSymbolType1, rdo_fixtureSymbolType2);
        }

        private int GetRdoFixtureTypeIdx()
        {
            return GetCheckedIdx(rdo_fixtureType0, rdo_fixtureType1);
        }

        /// <summary>
        /// Asks the server for the project record of this name and design step (-1 = any step).
        /// Returns null when there is none or the server cannot be reached.
        /// </summary>
        private JObject GetProjectRecord(string strProjectName, int nDesignStepIdx)
        {
            try
            {
                string param = "project_name=" + strProjectName
                    + "&design_step=" + nDesignStepIdx.ToString()
                    + "&access_mode=app"
                    + "&mode=get_project";
                JObject jsonData = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpProjectProcess, param));
                if (jsonData["result"] != null && jsonData["result"].ToString() == "success")
                    return jsonData["data"] as JObject;
            }
            catch (Exception)
            {
            }
            return null;
        }

        private bool IsExistProject(string strProjectName, int nDesignStepIdx)
        {
            return GetProjectRecord(strProjectName, nDesignStepIdx) != null;
        }

        /// <summary>
        /// Fills the project fields from the server's record. The record's id is kept in
        /// Global.strTempProjectId, which SaveProjectData adopts on the next save.
        /// </summary>
        private void SearchProjectInfo(string strProjectName, int nDesignStepIdx)
        {
            if (strProjectName == "")
            {
                MessageBox.Show("프로젝트 명을 입력 하세요!", Constants.strProgramName);
                txt_projectName.Focus();
                return;
            }

            JObject data = GetProjectRecord(strProjectName, nDesignStepIdx);
            if (data == null)
            {
                MessageBox.Show("검색된 프로젝트가 없습니다.", Constants.strProgramName);
                return;
            }

            Func<string, string> val = key => data[key] == null ? "" : data[key].ToString();
            Global.strTempProjectId = val("project_id");
            txt_projectName.Text = val("project_name");
            txt_address.Text = val("address");
            txt_floorArea.Text = val("floor_area");
            txt_usage.Text = val("usage");
            txt_scale.Text = val("scale");
            txt_agency.Text = val("agency");
            txt_manager.Text = val("manager");
            txt_managerPhone.Text = val("manager_phone");
            int nStep;
            SetComboIdx(cmb_designStep, int.TryParse(val("design_step"), out nStep) ? nStep : -1);
            DateTime dtCreate;
            if (DateTime.TryParse(val("create_date"), out dtCreate))
                dateTimePicker1.Value = dtCreate;
            txt_designCompany.Text = val("design_company");
            txt_implementCompany.Text = val("implement_company");
            txt_constructionCompany.Text = val("construction_company");
            txt_worker.Text = val("worker");
            txt_note.Text = val("note");

            MessageBox.Show(String.Format("{0} 프로젝트 정보를 불러왔습니다. 저장하면 이 프로젝트로 설정됩니다.", txt_projectName.Text), Constants.strProgramName);
        }
    }
}
