namespace Elletro
{
    /// <summary>
    /// Argument of a ParameterizedThreadStart: one string and three ints.
    /// </summary>
    public class ThreadParam
    {
        public string strParam1;
        public int nParam1;
        public int nParam2;
        public int nParam3;

        public ThreadParam(string strParam1, int nParam1, int nParam2, int nParam3)
        {
            this.strParam1 = strParam1;
            this.nParam1 = nParam1;
            this.nParam2 = nParam2;
            this.nParam3 = nParam3;
        }
    }
}
