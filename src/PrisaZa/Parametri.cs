/*
 * Pairs a parameter name with its string value, fixed by the constructor; a default instance holds
 * two nulls.
 */
namespace PrisaZa
{
    public struct Parametri
    {
        public Parametri(string strPar, string strValue)
        {
            Valore = strValue;
            Parametro = strPar;
        }
        public string Valore { get; private set; }
        public string Parametro { get; private set; }


    }
}
