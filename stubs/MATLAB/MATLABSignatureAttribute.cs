// Stand-in for the MATLAB Runtime's MATLABSignatureAttribute (MathWorks.MATLAB.NET.Utility): marks a
// compiled component's method with its M-function's name and its numbers of inputs, outputs and
// variable inputs.
using System;

namespace MathWorks.MATLAB.NET.Utility
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MATLABSignatureAttribute : Attribute
    {
        public MATLABSignatureAttribute(string functionName, int numArgsIn, int numArgsOut, int numVarArgsIn)
        {
            FunctionName = functionName;
            NumArgsIn = numArgsIn;
            NumArgsOut = numArgsOut;
            NumVarArgsIn = numVarArgsIn;
        }

        public string FunctionName { get; }

        public int NumArgsIn { get; }

        public int NumArgsOut { get; }

        public int NumVarArgsIn { get; }
    }
}
