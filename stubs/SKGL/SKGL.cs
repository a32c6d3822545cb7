// Stand-in for the SKGL serial key library, which no registry serves. It is the licence check of
// AppInitializer.CheckActivation: this stand-in refuses every key and makes none.
namespace SKGL
{
    public class Validate
    {
        public string Key { get; set; }

        public string secretPhase { get; set; }

        public bool IsValid
        {
            get { return false; }
        }

        public bool IsOnRightMachine
        {
            get { return false; }
        }
    }

    public class ValidateLocation
    {
        public string Key { get; set; }

        public bool IsValid
        {
            get { return false; }
        }

        public string LocationID
        {
            get { return ""; }
        }
    }

    public class SerialKeyConfiguration
    {
        /// <summary>
        /// A hash of the text below must: each character folds into the running value.
        /// </summary>
        public int Get8BitHash(string s, int must)
        {
            int hash = 0;
            foreach (char c in s)
            {
                hash = (hash * 31 + c) % must;
            }
            return hash;
        }
    }
}
