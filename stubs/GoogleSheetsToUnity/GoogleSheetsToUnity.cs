// Plain stand-in for the GoogleSheetsToUnity asset (reads Google Sheets over the network): no sheet service can be reached
// here, so a read fails at once with an exception and its callback is never invoked.
using System;
using System.Collections.Generic;

namespace GoogleSheetsToUnity
{
    public class GSTU_Cell
    {
        public string value;
    }

    public class GSTU_Search
    {
        public string sheetId;
        public string worksheetName;
        public string startCell;
        public string endCell;

        public GSTU_Search(string sheetId, string worksheetName, string startCell, string endCell)
        {
            this.sheetId = sheetId;
            this.worksheetName = worksheetName;
            this.startCell = startCell;
            this.endCell = endCell;
        }
    }

    public class GstuSpreadSheet
    {
        // Row number to the row's cells.
        public Dictionary<int, List<GSTU_Cell>> rows = new Dictionary<int, List<GSTU_Cell>>();
    }

    public static class SpreadsheetManager
    {
        public static void Read(GSTU_Search search, Action<GstuSpreadSheet> callback, bool containsMergedCells = false)
        {
            throw new InvalidOperationException("Google Sheets can't be reached: no sheet service is available (sheet " + search.sheetId + ", worksheet " + search.worksheetName + ")");
        }
    }
}
