/*
 * Simulates a laser's serial replies. The string given to SetLaserModel picks the reply table that
 * generateResponse uses, and while no recognised model is set, every request gets a fixed
 * not-configured message.
 */
namespace TellaRio.Source
{
    internal class LaserSystemSimulator
    {
        //=================================================
        // Explorer HP related parameters
        //=================================================
        private string LaserModel = "";
        private bool ModeEtrackIsON;

        public LaserSystemSimulator()
        {
        }

        public void SetLaserModel(string model)
        {
            LaserModel = model;
        }

        public string generateResponse(string requestCMD)
        {
            // The comparison is exact and case-sensitive, so the default empty model or any other
            // spelling falls through to the error text.
            if (LaserModel == "Explorer HP") return ExplorerHP_generateResponse(requestCMD);

            return "Laser Model not configured!";
        }

        //=================================================
        // Explorer HP
        //=================================================
        public string ExplorerHP_generateResponse(string requestCMD)
        {
            string response = "";
            // Requests are matched verbatim, so the identity query must end in a carriage return
            // while the tracking query must not; any unmatched request gets a fixed numeric reply.
            switch (requestCMD)
            {
                case "*idn?\r": response = "IXNEDEX,EONE-HP-355-4W,XXXX-XXXX,V2.2.3.102\r\n"; break;
                // The bool interpolates as True or False, followed by CR LF like the other
                // replies.
                case "MODE:ETRACK?": response = ($"{ModeEtrackIsON}\r\n"); break;
                default: response = "1.23\r\n"; break;
            }
            return response;
        }
    }
}
