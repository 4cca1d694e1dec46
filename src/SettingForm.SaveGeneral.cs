/*
 * Checks the general-settings boxes of the settings form, copies each value into the matching
 * static field of Global, and writes it under the SET_GENERAL section of an ini file.
 * SaveGeneralData first runs required-field and upper-limit checks, which are skipped when
 * bDefault is true. It then creates the folder chain named from Constants and Global values, and
 * for each setting assigns Global and calls WritePrivateProfileString in turn. A failed check
 * shows a message, focuses the box and returns. A conversion or file error falls to the catch,
 * which shows one failure message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Runtime;

namespace Elletro
{
    public partial class SettingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// 세팅 파일을 저장한다.
        /// </summary>
        private void SaveGeneralData(bool bDefault = false)
        {
            // Each Convert call below throws on text it cannot parse, and Convert.ToInt32 also
            // throws on an integer out of range. The catch at the end turns any of these into one
            // failure message and leaves in place whatever was already assigned to Global and
            // written to the file.
            try
            {
                // With bDefault true this whole block of empty and range checks is skipped, and
                // the boxes are saved as they stand. The two percentage limits further down still
                // apply in that case.
                if (bDefault == false)
                {
                    if (txt_horMaxLength.Text == "")
                    {
                        // Each failing box is handled the same way: a message titled with
                        // Constants.strProgramName, focus moved to that box, and a return before
                        // any folder or ini work. Nothing from this save reaches the file in that
                        // case.
                        MessageBox.Show("횡방향 영향구역의 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_horMaxLength.Focus();
                        return;
                    }
                    if (Convert.ToInt32(txt_horMaxLength.Text) > 12000)
                    {
                        MessageBox.Show("횡방향 영향구역의 기준 거리는 12000 이하여야 합니다!", Constants.strProgramName);
                        txt_horMaxLength.Focus();
                        return;
                    }
                    if (txt_verMaxLength.Text == "")
                    {
                        MessageBox.Show("종방향 영향구역의 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_verMaxLength.Focus();
                        return;
                    }
                    // Same whole-number parse as above, with the inclusive limit 24000.
                    if (Convert.ToInt32(txt_verMaxLength.Text) > 24000)
                    {
                        MessageBox.Show("종방향 영향구역의 기준 거리는 24000 이하여야 합니다!", Constants.strProgramName);
                        txt_verMaxLength.Focus();
                        return;
                    }
                    if (txt_horDist.Text == "")
                    {
                        MessageBox.Show("횡방향 단부 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_horDist.Focus();
                        return;
                    }
                    // Same whole-number parse, with the inclusive limit 1800.
                    if (Convert.ToInt32(txt_horDist.Text) > 1800)
                    {
                        MessageBox.Show("횡방향 단부 기준 거리는 1800 이하여야 합니다!", Constants.strProgramName);
                        txt_horDist.Focus();
                        return;
                    }
                    if (txt_nearDist.Text == "")
                    {
                        MessageBox.Show("인접배관 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_nearDist.Focus();
                        return;
                    }
                    // Inclusive limit of 600, parsed as a whole number like the checks above.
                    if (Convert.ToInt32(txt_nearDist.Text) > 600)
                    {
                        MessageBox.Show("인접배관 기준 거리는 600 이하여야 합니다!", Constants.strProgramName);
                        txt_nearDist.Focus();
                        return;
                    }
                    if (txt_valveDist.Text == "")
                    {
                        MessageBox.Show("입상배관 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_valveDist.Focus();
                        return;
                    }
                    // Inclusive limit of 600 again, with the same whole-number parse.
                    if (Convert.ToInt32(txt_valveDist.Text) > 600)
                    {
                        MessageBox.Show("입상배관 기준 거리는 600 이하여야 합니다!", Constants.strProgramName);
                        txt_valveDist.Focus();
                        return;
                    }
                    // From here to the end of the block only emptiness is checked, with no upper
                    // bound.
                    if (txt_ignoreCaliberLength.Text == "")
                    {
                        MessageBox.Show("인접배관 관경무시 길이를 입력하세요!", Constants.strProgramName);
                        txt_ignoreCaliberLength.Focus();
                        return;
                    }
                    if (txt_fixtureOneWay.Text == "")
                    {
                        MessageBox.Show("가지배관 고정장치 단방향 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_fixtureOneWay.Focus();
                        return;
                    }
                    if (txt_fixtureTwoWay.Text == "")
                    {
                        MessageBox.Show("가지배관 고정장치 양방향 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_fixtureTwoWay.Focus();
                        return;
                    }
                    if (txt_fixtureNoHeader.Text == "")
                    {
                        MessageBox.Show("가지배관 고정장치 헤드 없을 시 기준 거리를 입력하세요!", Constants.strProgramName);
                        txt_fixtureNoHeader.Focus();
                        return;
                    }
                    // The zone and drawing boxes that follow must not be empty, but their values
                    // are not range-checked before they are saved.
                    if (txt_horInfluZoneHeight.Text == "")
                    {
                        MessageBox.Show("횡방향 세로 폭을 입력하세요!", Constants.strProgramName);
                        txt_horInfluZoneHeight.Focus();
                        return;
                    }
                    if (txt_verInfluZoneHeight.Text == "")
                    {
                        MessageBox.Show("종방향 세로 폭을 입력하세요!", Constants.strProgramName);
                        txt_verInfluZoneHeight.Focus();
                        return;
                    }
                    if (txt_influZoneLineWidth.Text == "")
                    {
                        MessageBox.Show("선 두께를 입력하세요!", Constants.strProgramName);
                        txt_influZoneLineWidth.Focus();
                        return;
                    }
                    if (txt_influZoneLineScale.Text == "")
                    {
                        MessageBox.Show("선 축적을 입력하세요!", Constants.strProgramName);
                        txt_influZoneLineScale.Focus();
                        return;
                    }
                    if (txt_influZoneNumberScale.Text == "")
                    {
                        MessageBox.Show("영향구역 번호 크기를 입력하세요!", Constants.strProgramName);
                        txt_influZoneNumberScale.Focus();
                        return;
                    }
                    // This compares text, so only the exact string 0 matches here. Other spellings
                    // of zero, and negative values, are not matched by this check.
                    if (txt_influZoneNumberScale.Text == "0")
                    {
                        MessageBox.Show("영향구역 번호 크기는 0보다 커야 합니다!", Constants.strProgramName);
                        txt_influZoneNumberScale.Focus();
                        return;
                    }
                    if (txt_dimScale.Text == "")
                    {
                        MessageBox.Show("치수 크기를 입력하세요!", Constants.strProgramName);
                        txt_dimScale.Focus();
                        return;
                    }
                    if (txt_horDimHeight.Text == "")
                    {
                        MessageBox.Show("치수 횡방향 높이를 입력하세요!", Constants.strProgramName);
                        txt_horDimHeight.Focus();
                        return;
                    }
                    if (txt_verDimHeight.Text == "")
                    {
                        MessageBox.Show("치수 종방향 높이를 입력하세요!", Constants.strProgramName);
                        txt_verDimHeight.Focus();
                        return;
                    }
                    if (txt_comDimHeight.Text == "")
                    {
                        MessageBox.Show("치수 공용 높이를 입력하세요!", Constants.strProgramName);
                        txt_comDimHeight.Focus();
                        return;
                    }
                    if (txt_mainLineGlobalWidth.Text == "")
                    {
                        MessageBox.Show("주,교차배관 전역폭을 입력하세요!", Constants.strProgramName);
                        txt_mainLineGlobalWidth.Focus();
                        return;
                    }
                    if (txt_branchLineGlobalWidth.Text == "")
                    {
                        MessageBox.Show("가지배관 전역폭을 입력하세요!", Constants.strProgramName);
                        txt_branchLineGlobalWidth.Focus();
                        return;
                    }
                }

                // ini 파일 최상위 경로
                string strIniFolder = Constants.strProjectFolderPath + Global.strCurFileName + "\\";
                // Each level of the path is created if missing, giving project folder, drawing
                // name, data folder, project name and location before the ini file name is
                // appended. The folder must exist before WritePrivateProfileString can create the
                // file inside it.
                DirectoryInfo di = new DirectoryInfo(strIniFolder);
                if (di.Exists == false)
                {
                    di.Create();
                }

                // ini 파일 경로 : DATA
                strIniFolder = strIniFolder + Constants.strDataFolderName + "\\";
                // Data folder level under the drawing folder.
                di = new DirectoryInfo(strIniFolder);
                if (di.Exists == false)
                {
                    di.Create();
                }

                // ini 파일 경로 : 프로젝트명
                strIniFolder = strIniFolder + Global.strProjectName + "\\";
                // Project-name level, taken from Global.strProjectName.
                di = new DirectoryInfo(strIniFolder);
                if (di.Exists == false)
                {
                    di.Create();
                }

                // ini 파일 경로 : 층
                strIniFolder = strIniFolder + Global.strLocation + "\\";
                // Location level, taken from Global.strLocation.
                di = new DirectoryInfo(strIniFolder);
                if (di.Exists == false)
                {
                    di.Create();
                }

                // Every key below goes to this one file. Different values of Global.strProjectName
                // or Global.strLocation at call time send the settings to a different file.
                string strIniPath = strIniFolder + Constants.strConfigIniFileName;

                // 횡방향 영향구역의 기준 거리
                Global.dHorMaxLength = Convert.ToDouble(txt_horMaxLength.Text);
                // Each setting follows the same order: the parsed value goes into Global first,
                // then the key is written. A parse failure therefore stops before that key reaches
                // the file.
                WritePrivateProfileString("SET_GENERAL", "HOR_MAX_LENGTH", txt_horMaxLength.Text, strIniPath);

                // 종방향 영향구역의 기준 거리
                Global.dVerMaxLength = Convert.ToDouble(txt_verMaxLength.Text);
                WritePrivateProfileString("SET_GENERAL", "VER_MAX_LENGTH", txt_verMaxLength.Text, strIniPath);

                // 횡방향 단부 기준 거리
                Global.dHorDist = Convert.ToDouble(txt_horDist.Text);
                WritePrivateProfileString("SET_GENERAL", "HOR_DIST", txt_horDist.Text, strIniPath);

                // 인접배관 기준 거리
                Global.dNearDist = Convert.ToDouble(txt_nearDist.Text);
                WritePrivateProfileString("SET_GENERAL", "NEAR_DIST", txt_nearDist.Text, strIniPath);

                // 입상배관 기준 거리
                Global.dValveDist = Convert.ToDouble(txt_valveDist.Text);
                WritePrivateProfileString("SET_GENERAL", "VALVE_DIST", txt_valveDist.Text, strIniPath);

                // 인접배관 관경무시 길이
                Global.dIgnoreCaliberLength = Convert.ToDouble(txt_ignoreCaliberLength.Text);
                WritePrivateProfileString("SET_GENERAL", "IGNORE_CALIBER_LENGTH", txt_ignoreCaliberLength.Text, strIniPath);

                // 수직4방향 버팀대 단부(비율%) 간격
                if (bDefault == false)
                {
                    // This empty check sits inside the save sequence. If it returns, the six
                    // distance keys above have already been assigned to Global and written to the
                    // file.
                    if (txt_systematicBraceDist.Text == "")
                    {
                        MessageBox.Show("수직4방향 버팀대 단부(비율%) 간격을 입력하세요!", Constants.strProgramName);
                        txt_systematicBraceDist.Focus();
                        return;
                    }
                }
                // This runs whether or not bDefault is set. An empty or non-numeric box throws
                // here and ends in the catch message.
                double dTemp = Convert.ToDouble(txt_systematicBraceDist.Text);
                // Values above 40 are refused and 40 itself is accepted. The box text is selected
                // so it can be retyped at once.
                if (dTemp > 40)
                {
                    MessageBox.Show("수직4방향 버팀대 단부(비율%) 간격 40% 초과시 배치에 문제가 생길 수 있습니다!", Constants.strProgramName);
                    txt_systematicBraceDist.Focus();
                    txt_systematicBraceDist.SelectAll();
                    return;
                }
                // The box holds a percentage but Global keeps a fraction rounded to two places: 25
                // becomes 0.25 and 12.345 becomes 0.12. The file still receives the percentage
                // text as typed.
                Global.dSystematicBraceDist = Math.Round(dTemp / 100, 2);
                WritePrivateProfileString("SET_GENERAL", "SYSTEMATIC_BRACE_DIST", txt_systematicBraceDist.Text, strIniPath);

                // 지진분리이음 단부(비율%) 간격
                if (bDefault == false)
                {
                    // Same mid-sequence return as above: the brace key and all keys before it are
                    // already saved if this fires.
                    if (txt_jointDist.Text == "")
                    {
                        MessageBox.Show("지진분리이음 단부(비율%) 간격을 입력하세요!", Constants.strProgramName);
                        txt_jointDist.Focus();
                        return;
                    }
                }
                dTemp = Convert.ToDouble(txt_jointDist.Text);
                // Same inclusive 40 limit as the brace spacing, applied even when bDefault is
                // true.
                if (dTemp > 40)
                {
                    MessageBox.Show("지진분리이음 단부(비율%) 간격 40% 초과시 배치에 문제가 생길 수 있습니다!", Constants.strProgramName);
                    txt_jointDist.Focus();
                    txt_jointDist.SelectAll();
                    return;
                }
                // Stored as a two-place fraction, for example 30 becomes 0.30, while the file
                // keeps the typed percentage.
                Global.dJointDist = Math.Round(dTemp / 100, 2);
                WritePrivateProfileString("SET_GENERAL", "EARTHQUAKE_JOINT_DIST", txt_jointDist.Text, strIniPath);

                // 가지배관 고정장치 단방향 기준 거리
                Global.dFixtureOneWayDist = Convert.ToDouble(txt_fixtureOneWay.Text);
                WritePrivateProfileString("SET_GENERAL", "FIXTURE_ONEWAY", txt_fixtureOneWay.Text, strIniPath);

                // 가지배관 고정장치 양방향 기준 거리
                Global.dFixtureTwoWayDist = Convert.ToDouble(txt_fixtureTwoWay.Text);
                WritePrivateProfileString("SET_GENERAL", "FIXTURE_TWOWAY", txt_fixtureTwoWay.Text, strIniPath);

                // 가지배관 고정장치 헤드 없을 시 기준 거리
                Global.dFixtureNoHeaderDist = Convert.ToDouble(txt_fixtureNoHeader.Text);
                WritePrivateProfileString("SET_GENERAL", "FIXTURE_NOHEADER", txt_fixtureNoHeader.Text, strIniPath);

                // 입상배관 배치 길이
                Global.dStandingPipeLength = Convert.ToDouble(txt_standingPipeLength.Text);
                // txt_standingPipeLength has no emptiness check earlier, so an empty box makes the
                // conversion just above throw, and the save ends in the catch before this key.
                WritePrivateProfileString("SET_GENERAL", "STANDING_PIPE_LENGTH", txt_standingPipeLength.Text, strIniPath);

                // 횡방향 세로 폭
                Global.dHorInfluZoneHeight = Convert.ToDouble(txt_horInfluZoneHeight.Text);
                WritePrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_HEIGHT", txt_horInfluZoneHeight.Text, strIniPath);

                // 종방향 세로 폭
                Global.dVerInfluZoneHeight = Convert.ToDouble(txt_verInfluZoneHeight.Text);
                WritePrivateProfileString("SET_GENERAL", "VER_INFLUZONE_HEIGHT", txt_verInfluZoneHeight.Text, strIniPath);

                // 선 두께
                Global.dInfluZoneLineWidth = Convert.ToDouble(txt_influZoneLineWidth.Text);
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_WIDTH", txt_influZoneLineWidth.Text, strIniPath);

                // 선 축적
                Global.dInfluZoneLineScale = Convert.ToDouble(txt_influZoneLineScale.Text);
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_LINE_SCALE", txt_influZoneLineScale.Text, strIniPath);

                // 횡방향 영향구역 간격
                Global.dHorInfluZoneDist = Convert.ToDouble(txt_horInfluZoneDist.Text);
                // From here the stored text is the parsed double's ToString instead of the box
                // text, so input like 0500 is saved as 500. This box and the next four distance
                // boxes are not checked for emptiness anywhere above.
                WritePrivateProfileString("SET_GENERAL", "HOR_INFLUZONE_DIST", Global.dHorInfluZoneDist.ToString(), strIniPath);

                // 종방향 영향구역 간격
                Global.dVerInfluZoneDist = Convert.ToDouble(txt_verInfluZoneDist.Text);
                WritePrivateProfileString("SET_GENERAL", "VER_INFLUZONE_DIST", Global.dVerInfluZoneDist.ToString(), strIniPath);

                // 횡방향 고정(우수배관) 영향구역 간격
                Global.dFixHorInfluZoneDist = Convert.ToDouble(txt_fixHorInfluZoneDist.Text);
                WritePrivateProfileString("SET_GENERAL", "FIX_HOR_INFLUZONE_DIST", Global.dFixHorInfluZoneDist.ToString(), strIniPath);

                // 종방향 고정(우수배관) 영향구역 간격
                Global.dFixVerInfluZoneDist = Convert.ToDouble(txt_fixVerInfluZoneDist.Text);
                WritePrivateProfileString("SET_GENERAL", "FIX_VER_INFLUZONE_DIST", Global.dFixVerInfluZoneDist.ToString(), strIniPath);

                // 고정 관경기준 이하의 시작점 X좌표 간격
                Global.dInfluZoneFixStartDist = Convert.ToDouble(txt_influZoneFixStartDist.Text);
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POS_START_X", Global.dInfluZoneFixStartDist.ToString(), strIniPath);

                // 사각형 박스 생성
                Global.bCreateInfluZoenBox = chk_createBox.Checked;
                // Check box states are stored as the text bool.ToString gives, True or False.
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_CREATE_BOX", Global.bCreateInfluZoenBox.ToString(), strIniPath);

                // 사각형 꼭지점 결합
                Global.bUseConnect = chk_useConnect.Checked;
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_USE_CONNECT", Global.bUseConnect.ToString(), strIniPath);

                // 영향구역 번호 크기
                Global.dInfluZoneNumScale = Convert.ToDouble(txt_influZoneNumberScale.Text);
                // The value was checked above only against the literal text 0. The file receives
                // the parsed number's text, not the box text.
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_SCALE", Global.dInfluZoneNumScale.ToString(), strIniPath);

                // 영향구역 번호 배관 개체와 결합
                Global.bInfluZoneNumFixPosition = chk_influZoneNumberFixPosition.Checked;
                // Stored as True or False, like the other check box states.
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_FIX_POSITION", Global.bInfluZoneNumFixPosition.ToString(), strIniPath);

                // 영향구역 번호 회전 고정
                Global.bInfluZoneNumberFixAngle = chk_influZoneNumberFixAngle.Checked;
                WritePrivateProfileString("SET_GENERAL", "INFLUZONE_NUMBER_FIX_ANGLE", Global.bInfluZoneNumberFixAngle.ToString(), strIniPath);

                // 치수 생성
                Global.bCreateDim = Convert.ToBoolean(chk_createDim.Checked);
                // Convert.ToBoolean on a bool returns the same value, and the key receives Checked
                // as True or False.
                WritePrivateProfileString("SET_GENERAL", "DIM_CREATE", chk_createDim.Checked.ToString(), strIniPath);

                // MS 치수 스타일 사용
                Global.bUseMSDimStyle = Convert.ToBoolean(chk_useMSDimStyle.Checked);
                WritePrivateProfileString("SET_GENERAL", "DIM_USE_MSDIM_STYLE", chk_useMSDimStyle.Checked.ToString(), strIniPath);

                // 치수 크기
                Global.dDimScale = Convert.ToDouble(txt_dimScale.Text);
                // From here on the raw box text is written again, after the parse above has
                // succeeded.
                WritePrivateProfileString("SET_GENERAL", "DIM_SCALE", txt_dimScale.Text, strIniPath);

                // 치수 횡방향 높이
                Global.dHorDimHeight = Convert.ToDouble(txt_horDimHeight.Text);
                WritePrivateProfileString("SET_GENERAL", "HOR_DIM_HEIGHT", txt_horDimHeight.Text, strIniPath);

                // 치수 종방향 높이
                Global.dVerDimHeight = Convert.ToDouble(txt_verDimHeight.Text);
                WritePrivateProfileString("SET_GENERAL", "VER_DIM_HEIGHT", txt_verDimHeight.Text, strIniPath);

                // 치수 공용 높이
                Global.dComDimHeight = Convert.ToDouble(txt_comDimHeight.Text);
                WritePrivateProfileString("SET_GENERAL", "COM_DIM_HEIGHT", txt_comDimHeight.Text, strIniPath);

                // 주,교차배관 전역폭
                Global.dMainLineGlobalWidth = Convert.ToDouble(txt_mainLineGlobalWidth.Text);
                WritePrivateProfileString("SET_GENERAL", "MAIN_LINE_GLOBAL_WIDTH", txt_mainLineGlobalWidth.Text, strIniPath);

                // 가지배관 전역폭
                Global.dBranchLineGlobalWidth = Convert.ToDouble(txt_branchLineGlobalWidth.Text);
                // This is the last key written. No message is shown when the method reaches the
                // end without an error.
                WritePrivateProfileString("SET_GENERAL", "BRANCH_LINE_GLOBAL_WIDTH", txt_branchLineGlobalWidth.Text, strIniPath);
            }
            catch (System.Exception ex)
            {
                // The exception text follows the fixed failure message. Keys written before the
                // failing step stay in the file and in Global.
                MessageBox.Show("일반 설정 저장 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }
    }
}
