/*
 * Declares the contract through which each real-time formula function describes itself: name, help
 * texts, category, parallel arrays of parameter types, names and descriptions, a minimum parameter
 * count, and a factory that checks parsed operands and builds the channel. The two flag enums let
 * one parameter slot or one result declare several accepted kinds at once.
 */
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.ParseStackItems;
using System;

#pragma warning disable 1591


namespace Perception.RTFormulaDatabase.Functions
{
    /// <summary>
    /// Input kinds are single bits, so one parameter slot can accept several, for example
    /// SyncSamples | Scalar. Unknown (0) sets no bit.
    /// </summary>
    [Flags()]
    public enum RTFunctionInputParameterType
    {
        Unknown        = 0x0000,
        Scalar         = 0x0001,
        SyncAnalogInput = 0x0002,
        TcAngle        = 0x0004,
        SyncEventInput = 0x0008,
        SyncSamples    = 0x0010,
        AsyncSamples   = 0x0020,
        Cycles         = 0x0040,
        FilteredSyncAnalogInput = 0x0080,
        SyncBool      = 0x0100,
        AsyncBool      = 0x0200,
        CANSamples     = 0x0400,
    }

    /// <summary>
    /// Output bits are numbered apart from the input enum (Scalar is 0x0001 there but 0x0004 here),
    /// so values cannot be cast from one enum to the other.
    /// </summary>
    [Flags()]
    public enum RTFunctionOutputParameterType
    {
        Unknown         = 0x0000,
        SyncSamples     = 0x0001,
        AsyncSamples    = 0x0002,
        Scalar          = 0x0004,
        Cycles          = 0x0008,
        FilteredSyncAnalogSamples = 0x0010,
        Spectrum        = 0x0020,
        SyncBool        = 0x0040,
        AsyncBool       = 0x0080,
        VoidSync        = 0x0100,
        VoidAsync       = 0x0200,
        NonReusableAsyncSamplesAsyncSamples = 0x0400
    }

    public interface IRTFunctionInfo
    {
        string Name { get; }
        string Description { get; }
        RTFunctionInputParameterType[] ParameterTypes { get; }
        RTFunctionOutputParameterType ResultValueType { get; }
        string[] ParameterDescriptions { get; }
        int MinimumParameterCount { get; }
        RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo);
        string Category { get; }
        string Example { get; }
        string[] ParameterNames { get; }
    }
}
