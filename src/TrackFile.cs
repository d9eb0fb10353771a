/*
 * Builds and stores the DataTables behind a track: a Tracks table with default column values, a
 * sample metadata table, and an XML file made from metadata, permanent details and data points.
 * Save copies the caller's tables, renames them to fixed table names, changes the data-point
 * columns to the stored types, drops the Base* columns and writes one XML document. LoadXML reads
 * such a document back and replaces its DataPoints table with a copy whose ElapsedTime column is a
 * DateTime again. Errors in both paths are logged and not rethrown.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ColorTrack
{
    public class TrackFile
    {
        #region Constants
        /// <summary>
        /// Table names written to and read from the XML file; LoadXML finds the data points by
        /// TblDataPoints.
        /// </summary>
        public const string TblDataPoints = "DataPoints";
        public const string TblColorTrackMetaData = "ColorTrackMetaData";
        /// <summary>
        /// Used as the DataSet name, which becomes the root element of the saved XML.
        /// </summary>
        public const string RootTrackFileName = "TrackFile";
        public const string TblPermanentMetaData = "PermDetails";
        #endregion

        #region Data Tables
        private DataTable dtTracks;

        #endregion

        public DataTable TracksTable
        {
            get{return dtTracks;}
            set { dtTracks = value; }
        }

        #region Public Properties
        public string fileName { get; set; }
        private bool fileChanged;
        public bool FileChanged
        {
            get { return fileChanged; }
            set { fileChanged = value; }
            
        }
        #endregion
        #region Constructor
        public TrackFile()
        {
            // Every new row gets these defaults: empty name and description, data acquisition
            // allowed, not in progress, and plot series index -1.
            dtTracks = new DataTable("Tracks");
            DataColumn dtc = new DataColumn("RoastName", System.Type.GetType("System.String"));
            dtc.DefaultValue = "";
            DataColumn dtc2 = new DataColumn("RoastDescription", System.Type.GetType("System.String"));
            dtc2.DefaultValue = "";
            DataColumn dtc3 = new DataColumn("AllowDataAcq", System.Type.GetType("System.Boolean"));
            dtc3.DefaultValue = true;
            DataColumn dtc4 = new DataColumn("DataAcqInProgress", System.Type.GetType("System.Boolean"));
            dtc4.DefaultValue = false;
            DataColumn dtc5 = new DataColumn("PlotSeriesIndex", System.Type.GetType("System.Int32"));
            dtc5.DefaultValue = -1;

            dtTracks.Columns.Add(dtc);
            dtTracks.Columns.Add(dtc2);
            dtTracks.Columns.Add(dtc3);
            dtTracks.Columns.Add(dtc4);
            dtTracks.Columns.Add(dtc5);
        }

        #endregion Constructor

        #region Private Properties
        private DataTable DataTableDataPoints { get; set; }
        private DataTable dataTableMetaData { get; set; }

        #endregion Private Properties

        #region Public Methods
        /// <summary>
        /// Returns a new one-row table with three string columns filled with fixed sample values;
        /// it does not read or change this object's state.
        /// </summary>
        public DataTable InitSampleMetaDataTable()
        {
            DataTable dataTable = new DataTable(TrackFile.TblColorTrackMetaData);
            DataColumn dc = new DataColumn("Origin", System.Type.GetType("System.String"));
            dc.Caption = "Origin";
            dataTable.Columns.Add(dc);

                   
            dc = new DataColumn("Date", System.Type.GetType("System.String"));
            dc.Caption = "Date";
            dataTable.Columns.Add(dc);

            dc = new DataColumn("Time", System.Type.GetType("System.String"));
            dc.Caption = "Time";
            dataTable.Columns.Add(dc);


            DataRow dr = dataTable.NewRow();
            dr["Origin"] = "Kenya";
            dr["Date"] = "10/4/04";
            dr["Time"] = "1:21:21";

            dataTable.Rows.Add(dr);

            return dataTable;
        }


        /// <summary>
        /// The three Copy calls sit outside the try, so a null table throws to the caller, while
        /// failures after that are shown and logged.
        /// </summary>
        public void Save(DataTable permData, DataTable metaData,  DataTable dataPoints, string filename)
        {
                        
            DataSet dtSet = new DataSet();
            // Copies let the renames below leave the caller's tables unchanged.
            DataTable dTblPermData = permData.Copy();

            DataTable dTblMetaData = metaData.Copy();
            DataTable myDataPoints = dataPoints.Copy();
            try
                {
                dtSet.Clear();


                dtSet.DataSetName = TrackFile.RootTrackFileName;
               
      

                dTblMetaData.TableName = TrackFile.TblColorTrackMetaData;
                dtSet.Tables.Add(dTblMetaData);

                dTblPermData.TableName = TrackFile.TblPermanentMetaData;
                dtSet.Tables.Add(dTblPermData);

                DataTable dtnew = (DataTable)myDataPoints;
                // Clone copies only the schema, and the clone has no rows, so the column DataType
                // changes below are allowed.
                DataTable dtnewClone = dtnew.Clone();

                foreach (System.Data.DataColumn col in dtnewClone.Columns)
                {
                    // ElapsedTime is stored as DateTime and the reading, temperature, gas and air
                    // columns as strings; ImportRow converts each value into the new column type.
                    if (col.ColumnName == "ElapsedTime") col.DataType = typeof(System.DateTime);
                    if (col.ColumnName == "ColorTrackReading") col.DataType = typeof(System.String);
                    if (col.ColumnName == "DrumTemp") col.DataType = typeof(System.String);
                    if (col.ColumnName == "ExhaustTemp") col.DataType = typeof(System.String);
                    if (col.ColumnName == "Gas") col.DataType = typeof(System.String); 
                    if (col.ColumnName == "Air") col.DataType = typeof(System.String); 
                }

                foreach (System.Data.DataRow dr in dtnew.Rows)
                {
                    dtnewClone.ImportRow(dr);
                }
                // Columns whose names start with Base are not written to the file; a name that is
                // not present is skipped.
                RemoveColumn(dtnewClone, "BaseElapsedTime");
                RemoveColumn(dtnewClone, "BaseColorTrackReading");
                RemoveColumn(dtnewClone, "BaseDrumTemp");
                RemoveColumn(dtnewClone, "BaseExhaustTemp");
                RemoveColumn(dtnewClone, "BaseGas");
                RemoveColumn(dtnewClone, "BaseAir");
                
                dtnewClone.TableName = TrackFile.TblDataPoints;

                dtSet.Tables.Add(dtnewClone);

                // This overload writes the data without an inline schema, which is why LoadXML
                // must restore the column types itself.
                dtSet.WriteXml(filename);

            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                Utilities.WriteToLog("0093:" + e.Message);
            }
        }

        /// <summary>
        /// Removes the first column with that exact name; the break is needed because changing
        /// Columns while foreach goes on over it would throw on the next step.
        /// </summary>
        private void RemoveColumn(DataTable datapoints, string colName)
        {
            if (datapoints.Columns.Count > 0)
            {
                foreach (System.Data.DataColumn column in datapoints.Columns)
                {
                    if (colName == column.ColumnName)
                    {
                        datapoints.Columns.Remove(column);
                        break;
                    }
                }
            }
            
        }

        /// <summary>
        /// Returns the DataSet even after a failure; if the file has no DataPoints table the Clone
        /// call throws, the error is logged, and the tables read so far are returned unchanged.
        /// </summary>
        public DataSet LoadXML(string filename)
        {
            DataSet dtSet = new DataSet();
            try
            {
                dtSet.Clear();
                dtSet.ReadXml(filename);

                DataTable oldDataPoints = dtSet.Tables[TrackFile.TblDataPoints];
                DataTable newDataTable = oldDataPoints.Clone();

                // Passing true is required here: the typed copy has the same name, and
                // DataTableCollection.Add refuses a second table with that name.
                DuplicateTable( dtSet, oldDataPoints, newDataTable, true);

            }
            catch (Exception ex)
            {
                Utilities.WriteToLog("0094:" + ex.Message);
            }
            return dtSet;
        }

        /// <summary>
        /// Changes the cloned table's column types to match Save, copies every row, optionally
        /// removes the source table and adds the copy, which therefore becomes the last table in
        /// the set.
        /// </summary>
        private static void DuplicateTable(DataSet dataSet, DataTable oldDataPoints, DataTable newDataTable, bool remove)
        {
            foreach (System.Data.DataColumn col in newDataTable.Columns)
            {
                if (col.ColumnName == "ElapsedTime") col.DataType = typeof(System.DateTime);
                if (col.ColumnName == "ColorTrackReading") col.DataType = typeof(System.String);
                if (col.ColumnName == "DrumTemp") col.DataType = typeof(System.String);
                if (col.ColumnName == "ExhaustTemp") col.DataType = typeof(System.String); 
                if (col.ColumnName == "Gas") col.DataType = typeof(System.String);
                if (col.ColumnName == "Air") col.DataType = typeof(System.String);
            }

            foreach (System.Data.DataRow dr in oldDataPoints.Rows)
            {
                
                newDataTable.ImportRow(dr);
            }
            if (remove)
            {
                dataSet.Tables.Remove(oldDataPoints);
            }
            dataSet.Tables.Add(newDataTable);
        }
        #endregion
    }
}
