// Stand-in for the MATLAB Runtime's MWMCR (MathWorks.MATLAB.NET.Utility), the runtime instance of a compiled
// MATLAB component: it needs the component's archive stream to start, and evaluates by name the one
// M-function the code base calls, eDriveContour, as a plain drawing (ContourFigure). It opens no figure
// windows.
using System;
using System.IO;
using System.Linq;

namespace MathWorks.MATLAB.NET.Utility
{
    public class MWMCR
    {
        /// <summary>
        /// True: this stand-in needs no application-level start.
        /// </summary>
        public static bool MCRAppInitialized => true;

        public MWMCR(string componentId, string componentPath, Stream embeddedCtfStream, bool isLibrary)
        {
            if (embeddedCtfStream == null || !embeddedCtfStream.CanRead)
            {
                throw new ArgumentException("The component's archive (.ctf) could not be read.", nameof(embeddedCtfStream));
            }
        }

        public object EvaluateFunction(string functionName, params object[] argsIn)
        {
            return EvaluateFunction(1, functionName, argsIn)[0];
        }

        public object[] EvaluateFunction(int numArgsOut, string functionName, params object[] argsIn)
        {
            if (functionName != "eDriveContour")
            {
                throw new MissingMethodException("Undefined function '" + functionName + "'.");
            }
            return ContourFigure.Evaluate(numArgsOut, argsIn);
        }

        public void EvaluateFunctionForTypeSafeCall(string functionName, int numArgsOut, ref object[] argsOut, object[] argsIn, params object[] varArgsIn)
        {
            argsOut = EvaluateFunction(numArgsOut, functionName, argsIn.Concat(varArgsIn).ToArray());
        }

        public void WaitForFiguresToDie()
        {
            // This stand-in opens no figure windows, so there is none to wait for.
        }
    }
}
