/*
 * Runs on ZwCAD plugin load and unload: load records the assembly's version, deletes a leftover
 * setup file in the temp folder and gets the MyCommands instance; unload opens that setup file if
 * present.
 */
using System;

namespace Elletro
{
    public class MyPlugin : ZwSoft.ZwCAD.Runtime.IExtensionApplication
    {
        MyCommands myCmd;

        public void Initialize()
        {
            // 현재 실행 중인 프로그램의 버전 가져오기.
            Global.strProgramVer = 
                System.Reflection.Assembly.LoadFrom(Constants.strProgramFolderPath + Constants.strAssemblyName).GetName().Version.ToString();

            // 임시폴더에 있는 설치 파일 삭제.
            string strSetupPath = System.IO.Path.GetTempPath() + Constants.strSetupFileName;
            if(System.IO.File.Exists(strSetupPath) == true)
            {
                System.IO.File.Delete(strSetupPath);
            }

            myCmd = MyCommands.GetInstance();
        }

        public void Terminate()
        { 
            // 임시폴더에 있는 설치 파일 열기.
            string strSetupPath = System.IO.Path.GetTempPath() + Constants.strSetupFileName;
            // A setup file left in the temp folder during the session is opened here, and the next
            // load deletes it.
            if (System.IO.File.Exists(strSetupPath) == true)
            {
                Global.OpenFile(strSetupPath);
            }
        }
    }
}
