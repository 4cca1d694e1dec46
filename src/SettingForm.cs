/*
 * Saves the settings form's project and brace options. SaveProjectData checks the project fields,
 * compares them with the values held in Global, and on a change syncs the record with the project
 * server over POST when Global.bErpAuth is set. It then writes the project's metadata INI through
 * SaveProjectInfoIni and copies every form value into Global. SaveProjectData and SaveBraceData
 * build the same folder chain, project folder, Global.strCurFileName, data folder,
 * Global.strProjectName and Global.strLocation, and write to one config INI in it.
 * Global.strProjectName must therefore be set before either runs, which the first-save branch
 * arranges before calling SaveBraceData(true).
 */
using System;
using System.IO;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elletro
{
    public partial class SettingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the full save: checks the fields, optionally syncs with the server, manages local
        /// folders and INI files, then updates Global. Each failed check shows a message, focuses
        /// the offending control and returns before anything is written. Everything sits in one
        /// try, so a failure part way through leaves the steps already done in place. For example,
        /// the server may already be updated and the folders created when a bad CP value throws.
        /// </summary>
        private void SaveProjectData()
        {
            // Any exception ends the save at that point with a single failure message. Causes
            // include a non-JSON server reply, a missing JSON key, or non-numeric CP or height
            // text.
            try
            {
                // The name becomes a folder name, an INI file name and a server parameter. Any of
                // the 14 listed characters stops the save, several of which Windows forbids in
                // paths. This check runs before the empty check, so "a/b" gets the character
                // message.
                if (txt_projectName.Text.IndexOf(",") > -1 || txt_projectName.Text.IndexOf("/") > -1 || txt_projectName.Text.IndexOf("\"") > -1 || txt_projectName.Text.IndexOf(";") > -1
                    || txt_projectName.Text.IndexOf(":") > -1 || txt_projectName.Text.IndexOf("\\") > -1 || txt_projectName.Text.IndexOf("<") > -1 || txt_projectName.Text.IndexOf(">") > -1
                    || txt_projectName.Text.IndexOf("|") > -1 || txt_projectName.Text.IndexOf("=") > -1 || txt_projectName.Text.IndexOf("[") > -1 || txt_projectName.Text.IndexOf("]") > -1
                    || txt_projectName.Text.IndexOf("`") > -1 || txt_projectName.Text.IndexOf("?") > -1)
                {
                    MessageBox.Show("프로젝트 명에 / , \" ; : \\ | = < > [ ] ` ? 문자 사용불가!", Constants.strProgramName);
                    txt_projectName.Focus();
                    return;
                }

                // The required fields are checked in this order, and the first empty one stops the
                // save. Agency, manager, phone, implementing company, construction company, worker
                // and note may stay empty.
                if (txt_projectName.Text == "")
                {
                    MessageBox.Show("프로젝트 명을 입력 하세요!", Constants.strProgramName);
                    txt_projectName.Focus();
                    return;
                }

                if (txt_address.Text == "")
                {
                    MessageBox.Show("현장 주소를 입력 하세요!", Constants.strProgramName);
                    txt_address.Focus();
                    return;
                }

                if (txt_usage.Text == "")
                {
                    MessageBox.Show("용도를 입력 하세요!", Constants.strProgramName);
                    txt_usage.Focus();
                    return;
                }
                
                string strFloorArea = "";
                if (txt_floorArea.Text == "")
                {
                    MessageBox.Show("연면적을 입력 하세요!", Constants.strProgramName);
                    txt_floorArea.Focus();
                    return;
                }

                // The floor area must be a bare number, so text that still carries the ㎡ unit is
                // refused rather than stripped.
                if (txt_floorArea.Text.IndexOf("㎡") > -1)
                {
                    MessageBox.Show("연면적 단위 ㎡를 빼고 입력 하세요!", Constants.strProgramName);
                    txt_floorArea.Focus();
                    return;
                }

                // Thousands separators are removed and trailing spaces cut, so "1,234.5 " becomes
                // "1234.5". This cleaned value is the one compared with Global and sent to the
                // server.
                strFloorArea = txt_floorArea.Text.Replace(",", "").TrimEnd();

                if (txt_scale.Text == "")
                {
                    MessageBox.Show("규모를 입력 하세요!", Constants.strProgramName);
                    txt_scale.Focus();
                    return;
                }

                if (txt_designCompany.Text == "")
                {
                    MessageBox.Show("소방설계사를 입력 하세요!", Constants.strProgramName);
                    txt_designCompany.Focus();
                    return;
                }

                if (cmb_designStep.Text == "")
                {
                    MessageBox.Show("설계단계 입력 하세요!", Constants.strProgramName);
                    cmb_designStep.Focus();
                    return;
                }

                // Both ids are captured before the branches below overwrite Global.strProjectId.
                // project_id is the id currently linked to the form, and tempProjectId is a
                // pending one kept in Global.strTempProjectId.
                string project_id = Global.strProjectId;
                string tempProjectId = Global.strTempProjectId;
                // Only the yyyy-MM-dd part of the picked date is compared, sent and stored, so the
                // time of day never counts as a change.
                DateTime create_datetime = dateTimePicker1.Value;
                // This is set once the server reports a new record. Because the create request
                // already carries the note, the separate note update further down is then skipped.
                bool bNewProject = false;
           
                // The sync and project INI work runs only when a trimmed field differs from its
                // Global value or no project id is linked yet. With nothing changed, control goes
                // straight to the folder and config INI writes.
                if(txt_projectName.Text.TrimEnd() != Global.strProjectName || txt_address.Text.TrimEnd() != Global.strAddress || txt_usage.Text.TrimEnd() != Global.strUsage || strFloorArea != Global.strFloorArea
                    || txt_scale.Text.TrimEnd() != Global.strScale || txt_agency.Text.TrimEnd() != Global.strAgency || txt_manager.Text.TrimEnd() != Global.strManager || txt_managerPhone.Text.TrimEnd() != Global.strManagerPhone
                    || cmb_designStep.SelectedIndex != Global.nDesignStep || create_datetime.ToString("yyyy-MM-dd") != Global.strProjectDate || txt_designCompany.Text.TrimEnd() != Global.strDesignCompany
                    || txt_implementCompany.Text.TrimEnd() != Global.strImplementCompany || txt_constructionCompany.Text.TrimEnd() != Global.strConstructionCompany || txt_worker.Text.TrimEnd() != Global.strProjectWorker || txt_note.Text.TrimEnd() != Global.strProjectNote
                    || Global.strProjectId == "")
                {
                    // Server calls happen only for an authenticated user. Without authentication,
                    // a change still reaches the project INI and Global but never the server.
                    if (Global.bErpAuth == true)
                    {
                        string param = "";

                        if (project_id != "")
                        {
                            // A pending id that differs from the linked one is adopted without any
                            // server call. The form fields are copied into Global and the pending
                            // id is cleared, so the next save takes the normal update path.
                            if(tempProjectId != "" && project_id != tempProjectId)
                            {
                                Global.strProjectId = tempProjectId;

                                Global.strProjectName = txt_projectName.Text.TrimEnd();
                                Global.strAddress = txt_address.Text.TrimEnd();
                                Global.strUsage = txt_usage.Text.TrimEnd();
                                Global.strScale = txt_scale.Text.TrimEnd();
                                Global.strAgency = txt_agency.Text.TrimEnd();
                                Global.strManager = txt_manager.Text.TrimEnd();
                                Global.strManagerPhone = txt_managerPhone.Text.TrimEnd();
                                Global.nDesignStep = cmb_designStep.SelectedIndex;
                                Global.strProjectDate = create_datetime.ToString("yyyy-MM-dd");
                                Global.strDesignCompany = txt_designCompany.Text.TrimEnd();
                                Global.strImplementCompany = txt_implementCompany.Text.TrimEnd();
                                Global.strConstructionCompany = txt_constructionCompany.Text.TrimEnd();
                                Global.strProjectWorker = txt_worker.Text.TrimEnd();

                                Global.strTempProjectId = "";
                            }
                            else
                            {
                                // The linked record exists. A changed design step may mean a
                                // separate project for the same name, and this flag records
                                // whether one was created.
                                bool bNewProjectDesignStep = false;
                                if (cmb_designStep.SelectedIndex != Global.nDesignStep)
                                {
                                    // IsExistProject is asked about the name and new step index.
                                    // Only when it returns false is creating a new record offered.
                                    // When a record already exists, the user is sent to the
                                    // project list instead.
                                    if (IsExistProject(txt_projectName.Text.TrimEnd(), cmb_designStep.SelectedIndex) == false)
                                    {
                                        // If the user declines here, bNewProjectDesignStep stays
                                        // false. Flow then falls through to the update prompt,
                                        // which writes the new step onto the existing record.
                                        if (MessageBox.Show("설계 단계가 다릅니다. 프로젝트를 새로 생성 하시겠습니까?",
                                            Constants.strProgramName,
                                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                                        {
                                            bNewProjectDesignStep = true;
                                            // The create request carries every form field plus the
                                            // logged-in user's id and name. It also sends fixed
                                            // department, usage and access flags and
                                            // mode=create_project. No project_id is sent; the
                                            // server assigns one.
                                            param = "&project_name=" + txt_projectName.Text.TrimEnd()
                                                + "&address=" + txt_address.Text.TrimEnd()
                                                + "&floor_area=" + strFloorArea
                                                + "&create_date=" + create_datetime.ToString("yyyy-MM-dd")
                                                + "&usage=" + txt_usage.Text.TrimEnd()
                                                + "&scale=" + txt_scale.Text.TrimEnd()
                                                + "&agency=" + txt_agency.Text.TrimEnd()
                                                + "&manager=" + txt_manager.Text.TrimEnd()
                                                + "&manager_phone=" + txt_managerPhone.Text.TrimEnd()
                                                + "&design_step=" + cmb_designStep.SelectedIndex.ToString()
                                                + "&design_company=" + txt_designCompany.Text.TrimEnd()
                                                + "&implement_company=" + txt_implementCompany.Text.TrimEnd()
                                                + "&construction_company=" + txt_constructionCompany.Text.TrimEnd()
                                                + "&user_id=" + Global.strId
                                                + "&worker=" + Global.strUserName
                                                + "&note=" + txt_note.Text
                                                + "&department_id=1"
                                                + "&briredex_use=1"
                                                + "&access_mode=app"
                                                + "&mode=create_project";

                                            // The reply is parsed as JSON with a "result" key and,
                                            // on success, the new id under "data". A non-JSON
                                            // reply or a missing key throws and ends in the outer
                                            // catch.
                                            JObject jsonData = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpProjectProcess, param));

                                            if (jsonData["result"].ToString() == "success")
                                            {
                                                bNewProject = true;

                                                // The new id replaces the linked one, so the note
                                                // update check and later saves refer to the created
                                                // record.
                                                Global.strProjectId = jsonData["data"].ToString();

                                                MessageBox.Show(String.Format(txt_projectName.Text.TrimEnd() + ", 설계 단계:" + cmb_designStep.Text + " 정보가 생성 되었습니다.", ""), Constants.strProgramName);
                                            }
                                            else if (jsonData["result"].ToString() == "exist")
                                            {
                                                // On "exist" or any other result,
                                                // Global.strProjectId is left as it was and the
                                                // local save still continues below.
                                                MessageBox.Show(String.Format("존재하는 프로젝트 입니다. 재검색 후 정보를 입력하세요!", txt_projectName.Text), Constants.strProgramName);
                                            }
                                            else
                                            {
                                                MessageBox.Show("프로젝트 생성에 실패했습니다.", Constants.strProgramName);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A record with this name and step is already on the
                                        // server. Its search results are shown (SearchProjectInfo
                                        // is given -1 as its second argument) and the method
                                        // returns without saving anything locally.
                                        MessageBox.Show("DB에 설계 단계가 같은 프로젝트가 존재합니다. 프로젝트 목록에서 선택 하세요!", Constants.strProgramName);

                                        SearchProjectInfo(txt_projectName.Text.TrimEnd(), -1);
                                        
                                        return;
                                    }
                                }

                                // The update runs when the step did not change or the user
                                // declined creating a new project. The update request carries no
                                // note; a note change is sent separately below.
                                if (bNewProjectDesignStep == false)
                                {
                                    if (MessageBox.Show("프로젝트 정보를 업데이트 하시겠습니까?",
                                    Constants.strProgramName,
                                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                                    {
                                        // mode=update_project tells the server to overwrite the
                                        // record named by project_id with the current form values.
                                        param = "project_id=" + Global.strProjectId
                                            + "&project_name=" + txt_projectName.Text.TrimEnd()
                                            + "&address=" + txt_address.Text.TrimEnd()
                                            + "&floor_area=" + strFloorArea
                                            + "&create_date=" + create_datetime.ToString("yyyy-MM-dd")
                                            + "&usage=" + txt_usage.Text.TrimEnd()
                                            + "&scale=" + txt_scale.Text.TrimEnd()
                                            + "&agency=" + txt_agency.Text.TrimEnd()
                                            + "&manager=" + txt_manager.Text.TrimEnd()
                                            + "&manager_phone=" + txt_managerPhone.Text.TrimEnd()
                                            + "&design_step=" + cmb_designStep.SelectedIndex.ToString()
                                            + "&design_company=" + txt_designCompany.Text.TrimEnd()
                                            + "&implement_company=" + txt_implementCompany.Text.TrimEnd()
                                            + "&construction_company=" + txt_constructionCompany.Text.TrimEnd()
                                            + "&access_mode=app"
                                            + "&mode=update_project";

                                        JObject jsonData = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpProjectProcess, param));

                                        if (jsonData["result"].ToString() == "success")
                                            MessageBox.Show("프로젝트 정보가 수정 되었습니다.", Constants.strProgramName);
                                        else
                                            MessageBox.Show("프로젝트 정보 수정에 실패 했습니다.", Constants.strProgramName);
                                    }
                                }
                            }                            
                        }
                        else
                        {
                            // No id is linked. The user either creates a new server record or, by
                            // declining, links the pending id and keeps the values locally.
                            if (MessageBox.Show("DB에 프로젝트 정보가 없습니다. 프로젝트를 새로 생성 하시겠습니까?",
                                Constants.strProgramName,
                                MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // This is the same create request as in the design-step branch,
                                // sent here because no record is linked at all.
                                param = "&project_name=" + txt_projectName.Text.TrimEnd()
                                    + "&address=" + txt_address.Text.TrimEnd()
                                    + "&floor_area=" + strFloorArea
                                    + "&create_date=" + create_datetime.ToString("yyyy-MM-dd")
                                    + "&usage=" + txt_usage.Text.TrimEnd()
                                    + "&scale=" + txt_scale.Text.TrimEnd()
                                    + "&agency=" + txt_agency.Text.TrimEnd()
                                    + "&manager=" + txt_manager.Text.TrimEnd()
                                    + "&manager_phone=" + txt_managerPhone.Text.TrimEnd()
                                    + "&design_step=" + cmb_designStep.SelectedIndex.ToString()
                                    + "&design_company=" + txt_designCompany.Text.TrimEnd()
                                    + "&implement_company=" + txt_implementCompany.Text.TrimEnd()
                                    + "&construction_company=" + txt_constructionCompany.Text.TrimEnd()
                                    + "&user_id=" + Global.strId
                                    + "&worker=" + Global.strUserName
                                    + "&note=" + txt_note.Text
                                    + "&department_id=1"
                                    + "&briredex_use=1"
                                    + "&access_mode=app"
                                    + "&mode=create_project";

                                JObject jsonData = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpProjectProcess, param));

                                if (jsonData["result"].ToString() == "success")
                                {
                                    bNewProject = true;

                                    Global.strProjectId = jsonData["data"].ToString();

                                    MessageBox.Show(String.Format("{0} 정보가 생성 되었습니다.", txt_projectName.Text.TrimEnd()), Constants.strProgramName);
                                }
                            }
                            else
                            {
                                // Declining links whatever pending id was captured, even an empty
                                // one, and copies the other fields into Global. The pending id is
                                // then cleared so it is used only once.
                                Global.strProjectId = tempProjectId;

                                Global.strAddress = txt_address.Text.TrimEnd();
                                Global.strUsage = txt_usage.Text.TrimEnd();
                                Global.strScale = txt_scale.Text.TrimEnd();
                                Global.strAgency = txt_agency.Text.TrimEnd();
                                Global.strManager = txt_manager.Text.TrimEnd();
                                Global.strManagerPhone = txt_managerPhone.Text.TrimEnd();
                                Global.nDesignStep = cmb_designStep.SelectedIndex;
                                Global.strProjectDate = create_datetime.ToString("yyyy-MM-dd");
                                Global.strDesignCompany = txt_designCompany.Text.TrimEnd();
                                Global.strImplementCompany = txt_implementCompany.Text.TrimEnd();
                                Global.strConstructionCompany = txt_constructionCompany.Text.TrimEnd();
                                Global.strProjectWorker = txt_worker.Text.TrimEnd();

                                Global.strTempProjectId = "";
                            }
                        }

                        // A note change on an existing record goes through its own update_note
                        // request, because the update request above omits the note. The server's
                        // reply is not checked.
                        if (bNewProject == false && txt_note.Text != Global.strProjectNote && Global.strProjectId != "")
                        {
                            param = "project_id=" + Global.strProjectId
                                + "&worker=" + Global.strUserName
                                + "&note=" + txt_note.Text
                                + "&department_id=1"
                                + "&mode=update_note"
                                + "&access_mode=app";

                            Global.WebAccessPostData(Constants.strURLErpProjectProcess, param);
                        }
                    }

                    // This is called before Global.strProjectName is overwritten, so
                    // SaveProjectInfoIni can still see the old name and rename the old file.
                    SaveProjectInfoIni(txt_projectName.Text.TrimEnd());

                    // An empty Global name means a first save. The name is set now so the folder
                    // chain below has a project level, and default brace and general settings are
                    // written without the brace field checks.
                    if (Global.strProjectName == "")
                    {
                        Global.strProjectName = txt_projectName.Text.TrimEnd();
                        SaveBraceData(true);
                        SaveGeneralData(true);
                    }
                }

                // Each folder level is created if missing. At this point Global.strProjectName
                // still holds the previous name unless an earlier branch set it, so the old
                // project's folders are the ones ensured.
                string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\";
                DirectoryInfo Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Constants.strDataFolderName + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Global.strProjectName + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Global.strLocation + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                string strFilePath = strFolderPath + Constants.strConfigIniFileName;

                // When the name changed and the old folder holds a config INI, the whole project
                // folder is renamed and the file path is pointed at it. Example: Global name "A"
                // and form name "B" move Data\A to Data\B.
                if (Global.strProjectName != txt_projectName.Text.TrimEnd() && File.Exists(strFilePath) == true)
                {
                    try
                    {
                        string sourceDirectory = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName;
                        string targetDirectory = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + txt_projectName.Text.TrimEnd();

                        // Directory.Move throws IOException if the target folder already exists.
                        // The catch then shows the message, strFilePath keeps the old folder's
                        // file, and the save continues.
                        Directory.Move(sourceDirectory, targetDirectory);

                        strFilePath = targetDirectory + "\\" + Global.strLocation + "\\" + Constants.strConfigIniFileName;
                    }
                    catch (IOException iex)
                    {
                        MessageBox.Show("디렉토리 이동 중 오류 발생: " + iex.Message, Constants.strProgramName);
                    }
                }

                // Global takes the form values only now, after every comparison and path above has
                // used the old ones.
                Global.strProjectName = txt_projectName.Text.TrimEnd();
                Global.strAddress = txt_address.Text.TrimEnd();
                Global.strUsage = txt_usage.Text.TrimEnd();
                Global.strFloorArea = txt_floorArea.Text.TrimEnd();
                Global.strScale = txt_scale.Text.TrimEnd();
                Global.strAgency = txt_agency.Text.TrimEnd();
                Global.strManager = txt_manager.Text.TrimEnd();
                Global.strManagerPhone = txt_managerPhone.Text.TrimEnd();
                Global.nDesignStep = cmb_designStep.SelectedIndex;
                Global.strProjectDate = create_datetime.ToString("yyyy-MM-dd");
                Global.strDesignCompany = txt_designCompany.Text.TrimEnd();
                Global.strImplementCompany = txt_implementCompany.Text.TrimEnd();
                Global.strConstructionCompany = txt_constructionCompany.Text.TrimEnd();
                Global.strProjectWorker = txt_worker.Text.TrimEnd();
                Global.strProjectNote = txt_note.Text;

                // The setup INI sits next to the drawing and shares its name with .dwg swapped for
                // .ini, so "plan.dwg" gives "plan.ini". It records which project the drawing uses.
                string strSetupFilePath = Constants.strProjectFolderPath + Global.strCurFileName.Replace(".dwg", ".ini");
                WritePrivateProfileString("SET_PROJECT", "NAME", Global.strProjectName, strSetupFilePath);

                for(int i=0;i < listView_cp.Items.Count; i++)
                {
                    Global.dArrCp[i, 0] = Convert.ToDouble(listView_cp.Items[i].SubItems[1].Text);
                    Global.dArrCp[i, 1] = Convert.ToDouble(listView_cp.Items[i].SubItems[5].Text);
                }

                // Rows 0 to 4 map in fixed order to top, mid-top, mid, mid-bottom and bottom. Only
                // these five rows are written, heights first and values second.
                WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_TOP", Global.dArrCp[0, 0].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_TOP", Global.dArrCp[1, 0].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID", Global.dArrCp[2, 0].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_BOTTOM", Global.dArrCp[3, 0].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_BOTTOM", Global.dArrCp[4, 0].ToString(), strFilePath);

                WritePrivateProfileString("SET_PROJECT", "CP_TOP", Global.dArrCp[0, 1].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_MID_TOP", Global.dArrCp[1, 1].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_MID", Global.dArrCp[2, 1].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_MID_BOTTOM", Global.dArrCp[3, 1].ToString(), strFilePath);
                WritePrivateProfileString("SET_PROJECT", "CP_BOTTOM", Global.dArrCp[4, 1].ToString(), strFilePath);
                               
                // The CP index is stored under SET_BRACE, not SET_PROJECT, so whatever reads it
                // must look in that section.
                Global.nCpIdx = cmb_heightType.SelectedIndex;
                WritePrivateProfileString("SET_BRACE", "CP_INDEX", Global.nCpIdx.ToString(), strFilePath);

                // An unselected combo has SelectedIndex -1, which is stored in Global and written
                // as "-1".
                Global.nQuakeLoadCalTypeIdx = cmb_quakeLoadCalType.SelectedIndex;
                WritePrivateProfileString("SET_PROJECT", "QUAKE_LOAD_CAL_TYPE_INDEX", Global.nQuakeLoadCalTypeIdx.ToString(), strFilePath);

                Global.nQuakeZoneIdx = cmb_quakeZone.SelectedIndex;
                WritePrivateProfileString("SET_PROJECT", "QUAKE_ZONE_INDEX", Global.nQuakeZoneIdx.ToString(), strFilePath);

                Global.nGroundTypeIdx = cmb_groundType.SelectedIndex;
                WritePrivateProfileString("SET_PROJECT", "GROUND_TYPE_INDEX", Global.nGroundTypeIdx.ToString(), strFilePath);

                Global.nRpIdx = cmb_rp.SelectedIndex;
                WritePrivateProfileString("SET_PROJECT", "RP_INDEX", Global.nRpIdx.ToString(), strFilePath);

                // The height must be an integer string. "12.5" or an empty box makes
                // Convert.ToInt32 throw before the key is written, so BUILDING_HEIGHT keeps its
                // earlier value.
                Global.nBuildingHeight = Convert.ToInt32(txt_buildingHeight.Text);
                WritePrivateProfileString("SET_PROJECT", "BUILDING_HEIGHT", txt_buildingHeight.Text, strFilePath);
            }
            catch(Exception ex)
            {
                MessageBox.Show("프로젝트 설정 저장 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }

        /// <summary>
        /// Writes the project metadata to one INI per project, named after the project with every
        /// space removed, so "Tower A 1" gives "TowerA1.ini". A previous non-empty Global name that
        /// differs means a rename. The old file is moved first so keys not written here carry over,
        /// and any error from the move is ignored. The values are written as raw box text without
        /// trimming. NOTE is taken from Global.strProjectNote rather than the note box.
        /// </summary>
        private void SaveProjectInfoIni(string strProjectName)
        {            
            string strFolderPath = Constants.strProjectInfoFolderPath;
            DirectoryInfo Folderinfo = new DirectoryInfo(strFolderPath);

            if (!Folderinfo.Exists)
                Folderinfo.Create();

            string strProjectName2 = strProjectName.Replace(" ", "");
            strFolderPath = strFolderPath + strProjectName2 + ".ini";

            if (Global.strProjectName != "" && Global.strProjectName != strProjectName)
            {
                try
                {
                    string strProjectName3 = Global.strProjectName.Replace(" ", "");
                    string sourceFile = Constants.strProjectInfoFolderPath + strProjectName3 + ".ini";
                    if (File.Exists(sourceFile) == true)
                        File.Move(sourceFile, strFolderPath);
                }
                catch(Exception)
                {

                }
            }

            DateTime create_date = dateTimePicker1.Value;

            WritePrivateProfileString("SET_PROJECT", "NAME", txt_projectName.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "ADDRESS", txt_address.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "USAGE", txt_usage.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "FLOORAREA", txt_floorArea.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "SCALE", txt_scale.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "AGENCY", txt_agency.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "MANAGER", txt_manager.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "MANAGER_PHONE", txt_managerPhone.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "DESIGN_STEP", cmb_designStep.SelectedIndex.ToString(), strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "DATE", create_date.ToString("yyyy-MM-dd"), strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "DESIGN_COMPANY", txt_designCompany.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "IMPLEMENT_COMPANY", txt_implementCompany.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "CONSTRUCTION_COMPANY", txt_constructionCompany.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "WORKER", txt_worker.Text, strFolderPath);
            WritePrivateProfileString("SET_PROJECT", "NOTE", Global.strProjectNote, strFolderPath);
        }

        /// <summary>
        /// Validates and saves the brace options to the same config INI as the project settings,
        /// mirroring each into Global. Passing bDefault true skips the quantity and support length
        /// checks, which is how the first project save writes defaults. Scale rates are derived
        /// here but never written to the file; only the scale itself is, so anything loading SCALE
        /// has to derive the rates again.
        /// </summary>
        private void SaveBraceData(bool bDefault = false)
        {
            try
            {
                if (bDefault == false)
                {
                    if (txt_quantity.Text == "")
                    {
                        MessageBox.Show("산출 수량을 입력하세요!", Constants.strProgramName);
                        return;
                    }

                    if (cmb_supportFixtureLength.Text == "")
                    {
                        MessageBox.Show("지지대 길이를 입력하세요!", Constants.strProgramName);
                        return;
                    }
                }

                // This is the same folder chain as in SaveProjectData, so it depends on
                // Global.strProjectName and Global.strLocation being set first.
                string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\";
                DirectoryInfo Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Constants.strDataFolderName + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Global.strProjectName + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                strFolderPath = strFolderPath + Global.strLocation + "\\";
                Folderinfo = new DirectoryInfo(strFolderPath);
                if (!Folderinfo.Exists)
                    Folderinfo.Create();

                string strFilePath = strFolderPath + Constants.strConfigIniFileName;

                // A non-integer quantity throws here and nothing below it is written.
                Global.nQuantity = Convert.ToInt32(txt_quantity.Text);
                WritePrivateProfileString("SET_BRACE", "QUANTITY", txt_quantity.Text, strFilePath);
                Global.bAutoResetBrace = Convert.ToBoolean(chk_autoReSetBrace.Checked);
                // The check box states are written as "True" or "False".
                WritePrivateProfileString("SET_BRACE", "AUTO_RESET_BRACE", Global.bAutoResetBrace.ToString(), strFilePath);
                Global.bAutoInsertDetailView = Convert.ToBoolean(chk_autoInsertDetailView.Checked);
                WritePrivateProfileString("SET_BRACE", "AUTO_INSERT_DETAILVIEW", Global.bAutoInsertDetailView.ToString(), strFilePath);

                Global.strBraceType = cmb_braceType.Text;
                WritePrivateProfileString("SET_BRACE", "BRACE_TYPE", cmb_braceType.Text, strFilePath);
                Global.strBraceType2 = cmb_braceType2.Text;
                WritePrivateProfileString("SET_BRACE", "BRACE_TYPE2", cmb_braceType2.Text, strFilePath);
                Global.strFirePipeType = cmb_firePipeType.Text;
                WritePrivateProfileString("SET_BRACE", "FIREPIPE_TYPE", cmb_firePipeType.Text, strFilePath);

                Global.nInstAngleIdx = cmb_instAngle.SelectedIndex;
                WritePrivateProfileString("SET_BRACE", "INST_ANGLE", cmb_instAngle.SelectedIndex.ToString(), strFilePath);
                Global.nInstAngleIdx2 = cmb_instAngle2.SelectedIndex;
                WritePrivateProfileString("SET_BRACE", "INST_ANGLE2", cmb_instAngle2.SelectedIndex.ToString(), strFilePath);

                // The draw type is read before the scale rates because it chooses which rate rule
                // applies below.
                Global.nBraceVer = GetRdoBraceDrawTypeIdx();
                WritePrivateProfileString("SET_BRACE", "DRAW_TYPE", Global.nBraceVer.ToString(), strFilePath);

                // The scale comes from the combo's text. A value of 0 is replaced by 200, which is
                // the base the rates divide by.
                Global.nScale = Convert.ToInt32(cmb_scale.Text);

                if (Global.nScale == 0)
                    Global.nScale = 200;

                // The legend scale rate is linear in the scale: 100 gives 0.5 and 400 gives 2.0.
                Global.dLegendScaleRate = Global.nScale / 200.0;

                // Draw type 1 grows linearly up to a cap of 1.5 reached at 300, so 250 gives 1.25
                // and 600 gives 1.5. Other types cap at 1.0 from 200, so 100 gives 0.5 and 250
                // gives 1.0.
                if (Global.nBraceVer == 1)
                {
                    if (Global.nScale < 300)
                        Global.dBraceScaleRate = Global.nScale / 200.0;
                    else
                        Global.dBraceScaleRate = 1.5;
                }
                else
                {
                    if (Global.nScale < 200)
                        Global.dBraceScaleRate = Global.nScale / 200.0;
                    else
                        Global.dBraceScaleRate = 1.0;
                }

                // The value written is the one after the 0 to 200 substitution.
                WritePrivateProfileString("SET_BRACE", "SCALE", Global.nScale.ToString(), strFilePath);
                Global.strSupportFixtureType = cmb_supportFixtureType.Text;
                WritePrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_TYPE", cmb_supportFixtureType.Text, strFilePath);
                Global.strSupportFixtureLength = cmb_supportFixtureLength.Text;
                WritePrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_LENGTH", cmb_supportFixtureLength.Text, strFilePath);

                Global.strAnchorType = cmb_anchorType.Text;
                WritePrivateProfileString("SET_BRACE", "ANCHOR_TYPE", cmb_anchorType.Text, strFilePath);
                Global.strAnchorStandard = cmb_anchorStandard.Text;
                WritePrivateProfileString("SET_BRACE", "ANCHOR_STANDARD", cmb_anchorStandard.Text, strFilePath);
                Global.strAnchorInstStruct = cmb_anchorInstStruct.Text;
                WritePrivateProfileString("SET_BRACE", "ANCHOR_INSTSTRUCT", cmb_anchorInstStruct.Text, strFilePath);
                Global.strAnchorInstType = cmb_anchorInstType.Text;
                WritePrivateProfileString("SET_BRACE", "ANCHOR_INSTTYPE", cmb_anchorInstType.Text, strFilePath);
                
                // The three radio groups are read through their index helpers and stored as
                // numbers, in the same way as the combo indices.
                Global.nArrangeBraceIdx = GetRdoArrangeBraceIdx();
                WritePrivateProfileString("SET_BRACE", "ARRANGE_BRACE_INDEX", Global.nArrangeBraceIdx.ToString(), strFilePath);

                Global.nFixtureSymbolTypeIdx = GetRdoFixtureSymbolTypeIdx();
                WritePrivateProfileString("SET_BRACE", "FIXTURE_SYMBOL_TYPE_INDEX", Global.nFixtureSymbolTypeIdx.ToString(), strFilePath);

                Global.nFixtureDirTypeIdx = GetRdoFixtureTypeIdx();
                WritePrivateProfileString("SET_BRACE", "FIXTURE_TYPE_INDEX", Global.nFixtureDirTypeIdx.ToString(), strFilePath);
            }
            catch(Exception ex)
            {
                MessageBox.Show("버팀대 설정 저장 실패!\n" + ex.Message, Constants.strProgramName);
            }            
        }
    }
}
