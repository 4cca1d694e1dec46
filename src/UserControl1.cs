/*
 * Moves the plugin's settings between the static Global fields and INI files through the Windows
 * profile-string calls. LoadConfigIni reads one area's config file into Global and derives the
 * legend and brace scale rates from it. It also switches the brace-drawing group boxes and records
 * the area's brace-arrangement index in _dicTotArrangeBraceIdx. If that area has no file yet, it
 * reads another area's file from cmb_area and then calls SaveConfigIni so the requested area gets
 * its own copy. SaveConfigIni writes the Global values back under the same section and key names.
 * SaveData writes a per-drawing INI holding the project name, pipe colours and area display
 * options taken from the form's controls.
 */
using System;
using System.Text;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Runtime;
using Line = ZwSoft.ZwCAD.DatabaseServices.Line;
using System.IO;

namespace Elletro
{
    public partial class UserControl1 : System.Windows.Forms.UserControl
    {
        #region SAVE LOAD INI

        /// <summary>
        /// 옵션 불러오기
        /// </summary>
        public void LoadConfigIni(string strLocation = "")
        {
            // One buffer is reused for every read, and its capacity is passed as the buffer size.
            // Values longer than the buffer are cut short by the profile API, and each read
            // replaces the previous text, so every value must be converted before the next read.
            var sb = new StringBuilder();
            sb.Capacity = 256;

            // An empty argument means the currently selected area in Global.strLocation.
            if (strLocation == "")
                strLocation = Global.strLocation;

            // The config path is built from the project folder, the current file name, the data
            // folder, the project name and the area name. Global.strCurFileName is appended
            // directly to strProjectFolderPath, so the separator between them must already be part
            // of one of those two values.
            string strConfigIniPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strLocation + "\\" + Constants.strConfigIniFileName;

            bool bLoadIni = false;
            string strLocationSaved = strLocation;
            // When this area has no config file yet and cmb_area has at least two entries,
            // settings are borrowed from another area. With only one entry, or none, the missing
            // path is kept, and every read below falls back to its default.
            if (!File.Exists(strConfigIniPath) && cmb_area.Items.Count > 1)
            {
                // Takes the second-to-last combo entry. For items A, B and C, the file of area B
                // is read. strLocationSaved still holds the area that was asked for.
                strLocation = cmb_area.Items[cmb_area.Items.Count - 2].ToString();
                strConfigIniPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strLocation + "\\" + Constants.strConfigIniFileName;
                // Marks the load as borrowed so that the end of the method writes these values
                // into the requested area's own folder.
                bLoadIni = true;
            }

            // Set Project
            GetPrivateProfileString("SET_PROJECT", "AREA_ID", "", sb, sb.Capacity, strConfigIniPath);
            // AREA_ID is kept as raw text. It is the only key in this method whose default is
            // empty, and SaveConfigIni never writes it back.
            Global.strAreaId = sb.ToString();
            GetPrivateProfileString("SET_PROJECT", "QUAKE_LOAD_CAL_TYPE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            // Convert.ToInt32 throws FormatException on non-numeric text. A bad value therefore
            // stops the load at that key, leaving the Global fields before it updated and those
            // after it unchanged.
            Global.nQuakeLoadCalTypeIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "QUAKE_ZONE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nQuakeZoneIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "GROUND_TYPE_INDEX", "2", sb, sb.Capacity, strConfigIniPath);
            Global.nGroundTypeIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "RP_INDEX", "1", sb, sb.Capacity, strConfigIniPath);
            Global.nRpIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "BUILDING_HEIGHT", "90", sb, sb.Capacity, strConfigIniPath);
            Global.nBuildingHeight = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_HEIGHT_TOP", "90", sb, sb.Capacity, strConfigIniPath);
            // dArrCp is read as five rows by two columns. Column 0 holds the heights, from top
            // (row 0) to bottom (row 4), and the height defaults step evenly from 90 down to 0 in
            // quarters: 90, 67.5, 45, 22.5, 0.
            Global.dArrCp[0, 0] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_TOP", "67.5", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[1, 0] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID", "45", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[2, 0] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_BOTTOM", "22.5", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[3, 0] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_HEIGHT_BOTTOM", "0", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[4, 0] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_TOP", "0.38", sb, sb.Capacity, strConfigIniPath);
            // Column 1 holds the value paired with each height row, with defaults falling from
            // 0.38 at the top to 0.17 at the bottom.
            Global.dArrCp[0, 1] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_MID_TOP", "0.32", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[1, 1] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_MID", "0.26", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[2, 1] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_MID_BOTTOM", "0.19", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[3, 1] = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "CP_BOTTOM", "0.17", sb, sb.Capacity, strConfigIniPath);
            Global.dArrCp[4, 1] = Convert.ToDouble(sb.ToString());
            // Set Brace
            GetPrivateProfileString("SET_BRACE", "QUANTITY", "1", sb, sb.Capacity, strConfigIniPath);
            Global.nQuantity = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "AUTO_RESET_BRACE", "False", sb, sb.Capacity, strConfigIniPath);
            // Convert.ToBoolean accepts "True" or "False" in any letter case, which matches what
            // bool.ToString writes in SaveConfigIni. Any other text throws.
            Global.bAutoResetBrace = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "AUTO_INSERT_DETAILVIEW", "True", sb, sb.Capacity, strConfigIniPath);
            Global.bAutoInsertDetailView = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "CP_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nCpIdx = Convert.ToInt32(sb.ToString());
            // These five SET_PROJECT keys are read a second time, and the values from these later
            // reads are the ones left in Global. When a key is missing, this block's default wins,
            // so a missing GROUND_TYPE_INDEX ends as 0 and a missing RP_INDEX ends as 0.
            GetPrivateProfileString("SET_PROJECT", "QUAKE_LOAD_CAL_TYPE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nQuakeLoadCalTypeIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "QUAKE_ZONE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nQuakeZoneIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "GROUND_TYPE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nGroundTypeIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "RP_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nRpIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_PROJECT", "BUILDING_HEIGHT", "90", sb, sb.Capacity, strConfigIniPath);
            Global.nBuildingHeight = Convert.ToInt32(sb.ToString());
            // Brace type, pipe type and similar options are kept as strings exactly as stored, so
            // they must match whatever list or lookup later consumes them.
            GetPrivateProfileString("SET_BRACE", "BRACE_TYPE", "ZoneVer_L", sb, sb.Capacity, strConfigIniPath);
            Global.strBraceType = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "BRACE_TYPE2", "ZoneVer_L4", sb, sb.Capacity, strConfigIniPath);
            Global.strBraceType2 = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "FIREPIPE_TYPE", "KS D 3507", sb, sb.Capacity, strConfigIniPath);
            Global.strFirePipeType = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "INST_ANGLE", "1", sb, sb.Capacity, strConfigIniPath);
            Global.nInstAngleIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "INST_ANGLE2", "1", sb, sb.Capacity, strConfigIniPath);
            Global.nInstAngleIdx2 = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "DRAW_TYPE", "1", sb, sb.Capacity, strConfigIniPath);
            Global.nBraceVer = Convert.ToInt32(sb.ToString());
            // SCALE is read before the rate calculation below, and DRAW_TYPE just above it,
            // because both rates depend on these two values.
            GetPrivateProfileString("SET_BRACE", "SCALE", "200", sb, sb.Capacity, strConfigIniPath);
            Global.nScale = Convert.ToInt32(sb.ToString());
            // A stored scale of 0 is replaced by 200. This keeps the rates below from becoming
            // zero.
            if (Global.nScale == 0)
                Global.nScale = 200;
            // The legend rate is the scale relative to 200 with no cap. For example, 100 gives
            // 0.5, 200 gives 1.0 and 400 gives 2.0.
            Global.dLegendScaleRate = Global.nScale / 200.0;
            // The brace rate follows the same ratio but is capped at a level that depends on the
            // draw type.
            if (Global.nBraceVer == 1)
            {
                // For draw type 1, the rate is capped at 1.5. A scale of 250 gives 1.25, while 300
                // and anything above give 1.5, so the cap joins the ratio without a jump.
                if (Global.nScale < 300)
                    Global.dBraceScaleRate = Global.nScale / 200.0;
                else
                    Global.dBraceScaleRate = 1.5;
            }
            else
            {
                // For any other draw type, the cap is 1.0. A scale of 100 gives 0.5, while 200 and
                // anything above give 1.
                if (Global.nScale < 200)
                    Global.dBraceScaleRate = Global.nScale / 200.0;
                else
                    Global.dBraceScaleRate = 1;
            }
            // The support-fixture length is kept as text and is not parsed here, so a non-numeric
            // value does not fail at load time.
            GetPrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_TYPE", "KS D 3562 #40 20A", sb, sb.Capacity, strConfigIniPath);
            Global.strSupportFixtureType = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_LENGTH", "1500", sb, sb.Capacity, strConfigIniPath);
            Global.strSupportFixtureLength = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "ANCHOR_TYPE", "MKT", sb, sb.Capacity, strConfigIniPath);
            Global.strAnchorType = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "ANCHOR_STANDARD", "M12(70mm)", sb, sb.Capacity, strConfigIniPath);
            Global.strAnchorStandard = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "ANCHOR_INSTSTRUCT", "콘크리트", sb, sb.Capacity, strConfigIniPath);
            Global.strAnchorInstStruct = sb.ToString();
            GetPrivateProfileString("SET_BRACE", "ANCHOR_INSTTYPE", "천정형", sb, sb.Capacity, strConfigIniPath);
            Global.strAnchorInstType = sb.ToString();
            // The arrangement index is read before the fixture keys because it immediately changes
            // the form: index 3 swaps the drawing group boxes.
            GetPrivateProfileString("SET_BRACE", "ARRANGE_BRACE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nArrangeBraceIdx = Convert.ToInt32(sb.ToString());
            if (Global.nArrangeBraceIdx == 3)
            {
                // For arrangement 3, the main-pipe list is initialised with false, the second
                // drawing group is shown in place of the first, and modifying the brace settings
                // is disabled.
                InitMainPipeList(false);
                gb_draw1.Visible = false;
                gb_draw2.Visible = true;

                btn_modifySetBrace.Enabled = false;
            }
            else
            {
                // Every other index restores the first drawing group and re-enables the
                // brace-settings button. This undoes an earlier load that had selected arrangement
                // 3.
                gb_draw1.Visible = true;
                gb_draw2.Visible = false;

                btn_modifySetBrace.Enabled = true;
            }

            // The index is recorded under the area that was asked for, not under a borrowed one.
            // It is added only the first time that area is loaded, so later loads of the same area
            // leave the stored index unchanged.
            if (!_dicTotArrangeBraceIdx.ContainsKey(strLocationSaved))
                _dicTotArrangeBraceIdx.Add(strLocationSaved, Global.nArrangeBraceIdx);

            GetPrivateProfileString("SET_BRACE", "FIXTURE_SYMBOL_TYPE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nFixtureSymbolTypeIdx = Convert.ToInt32(sb.ToString());
            GetPrivateProfileString("SET_BRACE", "FIXTURE_TYPE_INDEX", "0", sb, sb.Capacity, strConfigIniPath);
            Global.nFixtureDirTypeIdx = Convert.ToInt32(sb.ToString());
            // Set General
            GetPrivateProfileString("SET_GENERAL", "HOR_MAX_LENGTH", "12000", sb, sb.Capacity, strConfigIniPath);
            // The SET_GENERAL lengths and distances are parsed as doubles using the current
            // culture's number format. SaveConfigIni writes them with the same culture, so the
            // file reads back correctly as long as the culture does not change in between.
            Global.dHorMaxLength = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "VER_MAX_LENGTH", "24000", sb, sb.Capacity, strConfigIniPath);
            Global.dVerMaxLength = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "HOR_DIST", "1800", sb, sb.Capacity, strConfigIniPath);
            Global.dHorDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "NEAR_DIST", "600", sb, sb.Capacity, strConfigIniPath);
            Global.dNearDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "VALVE_DIST", "600", sb, sb.Capacity, strConfigIniPath);
            Global.dValveDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "IGNORE_CALIBER_LENGTH", "600", sb, sb.Capacity, strConfigIniPath);
            Global.dIgnoreCaliberLength = Convert.ToDouble(sb.ToString());

            GetPrivateProfileString("SET_GENERAL", "SYSTEMATIC_BRACE_DIST", "18", sb, sb.Capacity, strConfigIniPath);
            // The file stores this value multiplied by 100. The default 18 becomes 0.18, and the
            // result is rounded to two decimals.
            Global.dSystematicBraceDist = Math.Round(Convert.ToDouble(sb.ToString()) / 100.0, 2);
            GetPrivateProfileString("SET_GENERAL", "EARTHQUAKE_JOINT_DIST", "6", sb, sb.Capacity, strConfigIniPath);
            // The same scaling applies here: the default 6 is loaded as 0.06.
            Global.dJointDist = Math.Round(Convert.ToDouble(sb.ToString()) / 100.0, 2);
            GetPrivateProfileString("SET_GENERAL", "FIXTURE_ONEWAY", "150", sb, sb.Capacity, strConfigIniPath);
            Global.dFixtureOneWayDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "FIXTURE_TWOWAY", "600", sb, sb.Capacity, strConfigIniPath);
            Global.dFixtureTwoWayDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "FIXTURE_NOHEADER", "300", sb, sb.Capacity, strConfigIniPath);
            Global.dFixtureNoHeaderDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "STANDING_PIPE_LENGTH", "4000", sb, sb.Capacity, strConfigIniPath);
            Global.dStandingPipeLength = Convert.ToDouble(sb.ToString());

            GetPrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_HEIGHT", "200", sb, sb.Capacity, strConfigIniPath);
            Global.dHorInfluZoneHeight = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "VER_INFLUZONE_HEIGHT", "300", sb, sb.Capacity, strConfigIniPath);
            Global.dVerInfluZoneHeight = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_WIDTH", "0", sb, sb.Capacity, strConfigIniPath);
            Global.dInfluZoneLineWidth = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_SCALE", "1", sb, sb.Capacity, strConfigIniPath);
            Global.dInfluZoneLineScale = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_DIST", "2300", sb, sb.Capacity, strConfigIniPath);
            Global.dHorInfluZoneDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "VER_INFLUZONE_DIST", "3000", sb, sb.Capacity, strConfigIniPath);
            Global.dVerInfluZoneDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "FIX_HOR_INFLUZONE_DIST", "500", sb, sb.Capacity, strConfigIniPath);
            Global.dFixHorInfluZoneDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "FIX_VER_INFLUZONE_DIST", "800", sb, sb.Capacity, strConfigIniPath);
            Global.dFixVerInfluZoneDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POS_START_X", "1100", sb, sb.Capacity, strConfigIniPath);
            Global.dInfluZoneFixStartDist = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_CREATE_BOX", "True", sb, sb.Capacity, strConfigIniPath);
            // The box and connect flags are booleans read with the same "True"/"False" rule as the
            // brace flags.
            Global.bCreateInfluZoenBox = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_USE_CONNECT", "True", sb, sb.Capacity, strConfigIniPath);
            Global.bUseConnect = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_SCALE", "1", sb, sb.Capacity, strConfigIniPath);
            Global.dInfluZoneNumScale = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POSITION", "False", sb, sb.Capacity, strConfigIniPath);
            Global.bInfluZoneNumFixPosition = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_FIX_ANGLE", "True", sb, sb.Capacity, strConfigIniPath);
            Global.bInfluZoneNumberFixAngle = Convert.ToBoolean(sb.ToString());


            GetPrivateProfileString("SET_GENERAL", "DIM_CREATE", "True", sb, sb.Capacity, strConfigIniPath);
            Global.bCreateDim = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "DIM_USE_MSDIM_STYLE", "False", sb, sb.Capacity, strConfigIniPath);
            Global.bUseMSDimStyle = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "DIM_SCALE", "50", sb, sb.Capacity, strConfigIniPath);
            // The dimension options follow the same pattern: a boolean flag for whether to create
            // dimensions and for the dimension style, then numeric scale and heights.
            Global.dDimScale = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "HOR_DIM_HEIGHT", "2000", sb, sb.Capacity, strConfigIniPath);
            Global.dHorDimHeight = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "VER_DIM_HEIGHT", "2700", sb, sb.Capacity, strConfigIniPath);
            Global.dVerDimHeight = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "COM_DIM_HEIGHT", "1300", sb, sb.Capacity, strConfigIniPath);
            Global.dComDimHeight = Convert.ToDouble(sb.ToString());

            GetPrivateProfileString("SET_GENERAL", "MAIN_LINE_GLOBAL_WIDTH", "100", sb, sb.Capacity, strConfigIniPath);
            Global.dMainLineGlobalWidth = Convert.ToDouble(sb.ToString());
            GetPrivateProfileString("SET_GENERAL", "BRANCH_LINE_GLOBAL_WIDTH", "100", sb, sb.Capacity, strConfigIniPath);
            Global.dBranchLineGlobalWidth = Convert.ToDouble(sb.ToString());


            // Runs only after settings were borrowed from another area. The values now in Global
            // are written out as the requested area's own file, so its next load finds it.
            if (bLoadIni)
            {
                // This path is the requested area's folder only, without the file name, so the
                // folder can be checked and created.
                strConfigIniPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strLocationSaved + "\\";
                DirectoryInfo dir2 = new DirectoryInfo(strConfigIniPath);
                // The folder is created before saving because the profile write needs an existing
                // directory to place the file in.
                if (!dir2.Exists)
                    dir2.Create();

                // Passing strLocationSaved writes to the requested area, not to the area the
                // values were borrowed from.
                SaveConfigIni(strLocationSaved);
            }
        }

        /// <summary>
        /// 옵션 저장하기
        /// </summary>
        public void SaveConfigIni(string strLocation = "")
        {
            // This buffer is not used by any of the writes below.
            var sb = new StringBuilder();
            sb.Capacity = 256;

            // As in LoadConfigIni, an empty argument targets Global.strLocation, and the same
            // folder layout and file name are used. A file saved here is the one that
            // LoadConfigIni reads for that area.
            if (strLocation == "")
                strLocation = Global.strLocation;

            // The folder must already exist. LoadConfigIni creates it before calling this method
            // in the borrowed case.
            string strPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strLocation + "\\" + Constants.strConfigIniFileName;

            // Each value is written with ToString in the current culture. Integers and doubles
            // come back through Convert in LoadConfigIni, and booleans are written as "True" or
            // "False".
            WritePrivateProfileString("SET_PROJECT", "QUAKE_LOAD_CAL_TYPE_INDEX", Global.nQuakeLoadCalTypeIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "QUAKE_ZONE_INDEX", Global.nQuakeZoneIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "GROUND_TYPE_INDEX", Global.nGroundTypeIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "RP_INDEX", Global.nRpIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "BUILDING_HEIGHT", Global.nBuildingHeight.ToString(), strPath);

            // The five height and coefficient pairs are written back in the same row and column
            // layout that LoadConfigIni fills.
            WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_TOP", Global.dArrCp[0, 0].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_TOP", Global.dArrCp[1, 0].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID", Global.dArrCp[2, 0].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_MID_BOTTOM", Global.dArrCp[3, 0].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_HEIGHT_BOTTOM", Global.dArrCp[4, 0].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_TOP", Global.dArrCp[0, 1].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_MID_TOP", Global.dArrCp[1, 1].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_MID", Global.dArrCp[2, 1].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_MID_BOTTOM", Global.dArrCp[3, 1].ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "CP_BOTTOM", Global.dArrCp[4, 1].ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "CP_INDEX", Global.nCpIdx.ToString(), strPath);
            // These keys are written a second time with the same values. Writing a key again
            // replaces it, so the file still holds a single entry for each key.
            WritePrivateProfileString("SET_PROJECT", "QUAKE_LOAD_CAL_TYPE_INDEX", Global.nQuakeLoadCalTypeIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "QUAKE_ZONE_INDEX", Global.nQuakeZoneIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "GROUND_TYPE_INDEX", Global.nGroundTypeIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "RP_INDEX", Global.nRpIdx.ToString(), strPath);
            WritePrivateProfileString("SET_PROJECT", "BUILDING_HEIGHT", Global.nBuildingHeight.ToString(), strPath);

            // The SET_BRACE section mirrors the keys that LoadConfigIni reads, including the scale
            // and draw type that the two scale rates are derived from at load time.
            WritePrivateProfileString("SET_BRACE", "QUANTITY", Global.nQuantity.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "AUTO_RESET_BRACE", Global.bAutoResetBrace.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "AUTO_INSERT_DETAILVIEW", Global.bAutoInsertDetailView.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "CP_INDEX", Global.nCpIdx.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "BRACE_TYPE", Global.strBraceType, strPath);
            WritePrivateProfileString("SET_BRACE", "BRACE_TYPE2", Global.strBraceType2, strPath);
            WritePrivateProfileString("SET_BRACE", "FIREPIPE_TYPE", Global.strFirePipeType, strPath);
            WritePrivateProfileString("SET_BRACE", "INST_ANGLE", Global.nInstAngleIdx.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "INST_ANGLE2", Global.nInstAngleIdx2.ToString(), strPath);
            // Only the raw scale is stored. The legend and brace rates are not saved and are
            // recomputed from SCALE and DRAW_TYPE on every load.
            WritePrivateProfileString("SET_BRACE", "SCALE", Global.nScale.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "DRAW_TYPE", Global.nBraceVer.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_TYPE", Global.strSupportFixtureType, strPath);
            WritePrivateProfileString("SET_BRACE", "SUPPORTFIXTURE_LENGTH", Global.strSupportFixtureLength, strPath);
            WritePrivateProfileString("SET_BRACE", "ANCHOR_TYPE", Global.strAnchorType, strPath);
            WritePrivateProfileString("SET_BRACE", "ANCHOR_STANDARD", Global.strAnchorStandard, strPath);
            WritePrivateProfileString("SET_BRACE", "ANCHOR_INSTSTRUCT", Global.strAnchorInstStruct, strPath);
            WritePrivateProfileString("SET_BRACE", "ANCHOR_INSTTYPE", Global.strAnchorInstType, strPath);
            WritePrivateProfileString("SET_BRACE", "ARRANGE_BRACE_INDEX", Global.nArrangeBraceIdx.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "FIXTURE_SYMBOL_TYPE_INDEX", Global.nFixtureSymbolTypeIdx.ToString(), strPath);
            WritePrivateProfileString("SET_BRACE", "FIXTURE_TYPE_INDEX", Global.nFixtureDirTypeIdx.ToString(), strPath);

            WritePrivateProfileString("SET_GENERAL", "HOR_MAX_LENGTH", Global.dHorMaxLength.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "VER_MAX_LENGTH", Global.dVerMaxLength.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "HOR_DIST", Global.dHorDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "NEAR_DIST", Global.dNearDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "VALVE_DIST", Global.dValveDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "IGNORE_CALIBER_LENGTH", Global.dIgnoreCaliberLength.ToString(), strPath);
            // The loaded fraction is turned back into the hundredths form used in the file. For
            // example, 0.18 times 100, rounded to 0 decimals, is written as "18".
            string value = string.Format("{0}", Math.Round(Global.dSystematicBraceDist * 100.0, 0));
            WritePrivateProfileString("SET_GENERAL", "SYSTEMATIC_BRACE_DIST", value, strPath);
            // The same conversion applies here: 0.06 is written as "6".
            value = string.Format("{0}", Math.Round(Global.dJointDist * 100.0, 0));
            WritePrivateProfileString("SET_GENERAL", "EARTHQUAKE_JOINT_DIST", value, strPath);
            WritePrivateProfileString("SET_GENERAL", "FIXTURE_ONEWAY", Global.dFixtureOneWayDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "FIXTURE_TWOWAY", Global.dFixtureTwoWayDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "FIXTURE_NOHEADER", Global.dFixtureNoHeaderDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "STANDING_PIPE_LENGTH", Global.dStandingPipeLength.ToString(), strPath);

            WritePrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_HEIGHT", Global.dHorInfluZoneHeight.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "VER_INFLUZONE_HEIGHT", Global.dVerInfluZoneHeight.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_WIDTH", Global.dInfluZoneLineWidth.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_SCALE", Global.dInfluZoneLineScale.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_DIST", Global.dHorInfluZoneDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "VER_INFLUZONE_DIST", Global.dVerInfluZoneDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "FIX_HOR_INFLUZONE_DIST", Global.dFixHorInfluZoneDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "FIX_VER_INFLUZONE_DIST", Global.dFixVerInfluZoneDist.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POS_START_X", Global.dInfluZoneFixStartDist.ToString(), strPath);
            // The boolean display and number options are written with bool.ToString so that
            // Convert.ToBoolean can parse them on load.
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_CREATE_BOX", Global.bCreateInfluZoenBox.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_USE_CONNECT", Global.bUseConnect.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_SCALE", Global.dInfluZoneNumScale.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POSITION", Global.bInfluZoneNumFixPosition.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_FIX_ANGLE", Global.bInfluZoneNumberFixAngle.ToString(), strPath);

            // The dimension and line-width settings close the file, matching the last keys read in
            // LoadConfigIni.
            WritePrivateProfileString("SET_GENERAL", "DIM_CREATE", Global.bCreateDim.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "DIM_USE_MSDIM_STYLE", Global.bUseMSDimStyle.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "DIM_SCALE", Global.dDimScale.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "HOR_DIM_HEIGHT", Global.dHorDimHeight.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "VER_DIM_HEIGHT", Global.dVerDimHeight.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "COM_DIM_HEIGHT", Global.dComDimHeight.ToString(), strPath);

            WritePrivateProfileString("SET_GENERAL", "MAIN_LINE_GLOBAL_WIDTH", Global.dMainLineGlobalWidth.ToString(), strPath);
            WritePrivateProfileString("SET_GENERAL", "BRANCH_LINE_GLOBAL_WIDTH", Global.dBranchLineGlobalWidth.ToString(), strPath);
        }

        /// <summary>
        /// 데이터 저장하기
        /// </summary>
        public void SaveData(string strFileName)
        {
            // The INI path is the drawing file name with ".dwg" replaced by ".ini", placed under
            // the project folder. Replace is case-sensitive and replaces every occurrence, so
            // "PLAN.DWG" keeps its name unchanged.
            string strPath = Constants.strProjectFolderPath + strFileName.Replace(".dwg", ".ini");

            // The project name stored here names the project folder that the per-area config paths
            // above are built from.
            WritePrivateProfileString("SET_PROJECT", "NAME", Global.strProjectName, strPath);

            // Twelve main-pipe colour indices are saved, one for each pipe size from 25A to 300A.
            // _arrColor must hold at least twelve entries, or indexing throws.
            WritePrivateProfileString("MAIN_PIPE", "COLOR_25A", _arrColor[0].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_32A", _arrColor[1].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_40A", _arrColor[2].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_50A", _arrColor[3].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_65A", _arrColor[4].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_80A", _arrColor[5].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_100A", _arrColor[6].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_125A", _arrColor[7].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_150A", _arrColor[8].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_200A", _arrColor[9].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_250A", _arrColor[10].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("MAIN_PIPE", "COLOR_300A", _arrColor[11].ColorIndex.ToString(), strPath);

            // Only five branch-pipe sizes, 25A to 65A, are saved, so _arrColorBranch needs at
            // least five entries.
            WritePrivateProfileString("BRANCH_PIPE", "COLOR_25A", _arrColorBranch[0].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("BRANCH_PIPE", "COLOR_32A", _arrColorBranch[1].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("BRANCH_PIPE", "COLOR_40A", _arrColorBranch[2].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("BRANCH_PIPE", "COLOR_50A", _arrColorBranch[3].ColorIndex.ToString(), strPath);
            WritePrivateProfileString("BRANCH_PIPE", "COLOR_65A", _arrColorBranch[4].ColorIndex.ToString(), strPath);

            // The area display options are taken directly from the checkboxes' current states, not
            // from Global.
            WritePrivateProfileString("AREA", "SHOW", chk_showArea.Checked.ToString(), strPath);
            WritePrivateProfileString("AREA", "SHOWALL", chk_showAllArea.Checked.ToString(), strPath);
            WritePrivateProfileString("AREA", "GLOBAL_WIDTH", chk_lineGlobalWidth.Checked.ToString(), strPath);
            // The text currently in the area combo is saved as the selected area.
            WritePrivateProfileString("AREA", "SEL_TEXT", cmb_area.Text, strPath);
            WritePrivateProfileString("AREA", "AUTO_ZOOM", chk_autoZoom.Checked.ToString(), strPath);
        }

        #endregion
    }
}
