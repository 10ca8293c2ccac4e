/*
 * Turns a rename of the source entry that a variable token refers to into a VariableRenamed
 * notification carrying an old and a new name. The constructor looks the entry up in the sources
 * by the token's variable name and subscribes to its EntryRenamed event. If the sources, the token
 * or the name is missing, or no entry is found, nothing is subscribed and VariableRenamed is never
 * raised. Dispose removes the subscription.
 */
using System;
using Perception.FormulaDatabase.Tokenizer;
using Perception.Interfaces.RTFormulas;
using Perception.Win32;

namespace Perception.RTFormulaDatabase
{
    //---------------------------------------
    public class RTFSourceEntryRenameEvents: IDisposable
    {
        public delegate void VariableRenamedEvent(string oldName, string newName);
        public event VariableRenamedEvent VariableRenamed;

        IRTFSourceEntryManaged m_SourceEntry;


        //-------------------------------------------------------------
        internal RTFSourceEntryRenameEvents(IRTFSourcesManaged sources, TokenVariableName token)
        {
            if (sources == null)
            {
                return;
            }

            if (token == null)
            {
                return;
            }

            string varName = token.VarName;
            if (string.IsNullOrEmpty(varName))
            {
                return;
            }

            m_SourceEntry = sources[varName];
            if (m_SourceEntry != null)
            {
                 m_SourceEntry.EntryRenamed += SourceEntry_EntryRenamed;
            }
        }

        //-------------------------------------------------------------
        void SourceEntry_EntryRenamed(object sender, string newName)
        {
            if (this.VariableRenamed != null)
            {
                // The old name is read from the entry at the moment the rename event arrives.
                this.VariableRenamed(m_SourceEntry.Name, newName);
            }
        }
        //-------------------------------------------------------------
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        public void Dispose()
        {
            // The field is cleared before unsubscribing, so a second Dispose returns early. A
            // failure while unsubscribing is reported as an assertion and is not propagated.
            IRTFSourceEntryManaged entry = m_SourceEntry;
            m_SourceEntry = null;
            
            if (entry == null)
            {
                return;
            }
            try
            {
                entry.EntryRenamed -= SourceEntry_EntryRenamed;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }
    }                            
}
