using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MiriTec.classes
{
    /// <summary>
    /// Cabinet database: the ';'-separated tables embedded in the assembly (Devices, Bumpers, Pinpoints, Filters, Throws)
    /// </summary>
    public class CDBAccess
    {
        /// <summary>Columns of the Devices table</summary>
        public enum Speaker_T { Serie = 0, Name = 1, Weight = 4, Rear_X, Rear_Y, Weight_X, Weight_Y }
        /// <summary>Columns of the Bumpers table</summary>
        public enum Bumper_T { Type = 0, Name = 1, Weight_d = 6, Distance_X, Distance_Y, Weight_X, Weight_Y }
        /// <summary>Columns of the Pinpoints table</summary>
        public enum Pinpoint_T { Type = 0, Id = 1, Y = 2 }

        private static readonly Dictionary<string, string[]> tables =
            new[] { "Devices", "Bumpers", "Pinpoints", "Filters", "Throws" }.ToDictionary(t => t, readTable);

        /// <summary>
        /// Reads an embedded table, skipping its first (comment) line
        /// </summary>
        private static string[] readTable(string table)
        {
            using (StreamReader reader = new StreamReader(typeof(CDBAccess).Assembly.GetManifestResourceStream(table)))
            {
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
            }
        }

        public string[] getTableRows(string table)
        {
            return tables[table];
        }

        private string findRecord(string table, int column, string value)
        {
            return tables[table].FirstOrDefault(r => r.Split(';')[column] == value);
        }

        /// <summary>
        /// Fields of the rows of a table whose first column is the device serie
        /// </summary>
        private IEnumerable<string[]> serieRecords(string table, DeviceSerie serie)
        {
            return tables[table].Select(r => r.Split(';')).Where(v => v[0] == ((int)serie).ToString());
        }

        public string getDeviceRecord(string name)
        {
            return findRecord("Devices", (int)Speaker_T.Name, name);
        }

        public string getDeviceRecord(int serie)
        {
            return findRecord("Devices", (int)Speaker_T.Serie, serie.ToString());
        }

        public string getBumperRecord(string name)
        {
            return findRecord("Bumpers", (int)Bumper_T.Name, name);
        }

        public string getBumperRecord(BumperType bumperType)
        {
            return findRecord("Bumpers", (int)Bumper_T.Type, ((int)bumperType).ToString());
        }

        public string[] getPinPointRecord(BumperType bumperType, string pinId)
        {
            return tables["Pinpoints"].Select(r => r.Split(';'))
                .FirstOrDefault(v => v[(int)Pinpoint_T.Type] == ((int)bumperType).ToString() && v[(int)Pinpoint_T.Id] == pinId);
        }

        /// <summary>
        /// Filter types (numbers) that the serie offers
        /// </summary>
        public List<string> getFilterTypesByDeviceSerie(ushort serie)
        {
            return serieRecords("Filters", (DeviceSerie)serie).Select(v => v[1]).Distinct().ToList();
        }

        /// <summary>
        /// Option labels of a filter type of the serie, in option order
        /// </summary>
        public List<string> getFilterOptions(DeviceSerie serie, FilterType filterType)
        {
            return serieRecords("Filters", serie).Where(v => v[1] == ((int)filterType).ToString()).Select(v => v[3]).Distinct().ToList();
        }

        /// <summary>
        /// Second order sections of an option of a filter type of the serie
        /// </summary>
        public List<CSos> getFilterSections(DeviceSerie serie, FilterType filterType, int option)
        {
            return serieRecords("Filters", serie).Where(v => v[1] == ((int)filterType).ToString() && v[2] == option.ToString())
                .Select(v => toSos(v, 4)).ToList();
        }

        /// <summary>
        /// Second order sections of a throw (0 low/ultra, 1 medium, 2 high) of the serie
        /// </summary>
        public List<CSos> getThrowSections(DeviceSerie serie, int selectedThrow)
        {
            return serieRecords("Throws", serie).Where(v => v[1] == selectedThrow.ToString()).Select(v => toSos(v, 2)).ToList();
        }

        /// <summary>
        /// Section from the fields EQType;frequency;gain;Q that start at a column
        /// </summary>
        private static CSos toSos(string[] v, int at)
        {
            return new CSos((EQType)int.Parse(v[at]),
                            float.Parse(v[at + 1], CultureInfo.InvariantCulture),
                            float.Parse(v[at + 2], CultureInfo.InvariantCulture),
                            float.Parse(v[at + 3], CultureInfo.InvariantCulture));
        }
    }
}
