/*
 * Collects datasheet entries into one list. It first adds each recorder of the given parent
 * control, tagged as Card, then the entries of three sensor collections created on the spot: two
 * tagged as current transducers and the torque sensors as mechanical transducers. Each entry
 * copies the item's short name, info and date and gets a fixed subcategory string. InitDocuments
 * appends without clearing, so a second call adds every entry again.
 */
using System.Collections.Generic;

namespace Perception.Sheets.MU
{
    public class DocumentInfos
    {
        private List<DocumentInfo> _documents = new List<DocumentInfo>();

        public List<DocumentInfo> Documents { get { return _documents; } }
        
        public void InitDocuments(MU_CalculationsControl parent)
        {
            for (int i = 0; i < parent.Recorders.Recs.Count; i++)
            {
                GENRecorder cRec = parent.Recorders.Recs[i];
                _documents.Add(new DocumentInfo(cRec.DataSheetShortName, cRec.DataSheetInfo, cRec.DataSheetDate, DocCategory.Card, "BELROFEN"));
            }

            LEMS lems = new LEMS
                ();

            for (int i = 0; i < lems.Sensors.Count; i++)
            {
                LEM cSensor = lems.Sensors[i];
                _documents.Add(new DocumentInfo(cSensor.DataSheetShortName, cSensor.DataSheetInfo, cSensor.DataSheetDate, DocCategory.CurrentTransducer, "LEMS"));
            }

            BELROFENSensors belrofen = new BELROFENSensors();

            for (int i = 0; i < belrofen.Sensors.Count; i++)
            {
                BELROFENSensor cSensor = belrofen.Sensors[i];
                _documents.Add(new DocumentInfo(cSensor.DataSheetShortName, cSensor.DataSheetInfo, cSensor.DataSheetDate, DocCategory.CurrentTransducer, "BELROFEN"));
            }

            TorqueSensors tTorque = new TorqueSensors();

            for (int i = 0; i < tTorque.Sensors.Count; i++)
            {
                TorqueSensor cSensor = tTorque.Sensors[i];
                _documents.Add(new DocumentInfo(cSensor.DataSheetShortName, cSensor.DataSheetInfo, cSensor.DataSheetDate, DocCategory.MechnicalTransducer, "BELROFEN"));
            }
        }
    }
}
