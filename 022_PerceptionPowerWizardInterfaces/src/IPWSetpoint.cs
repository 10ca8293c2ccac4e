/*
 * Declares a setpoint: a time value, its UTC start, a mutable list of single values, lookup by
 * PWSetpointValue axis or by provider name, and a formatted time string.
 */
using Perception.Core;
using System;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetpoint
   {
      double Time { get; }
      DateTime StartTimeUtc { get; }

      List<IPWSetpointSingleValue> Values { get; }
      IPWSetpointSingleValue this[PWSetpointValue setpointValueType] { get; }
      IPWSetpointSingleValue this[string dataProviderName] { get; }

      string FormatSpecificTime { get; }
   }
}
