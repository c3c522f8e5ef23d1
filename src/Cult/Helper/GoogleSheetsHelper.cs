/*
 * Reads one worksheet through GoogleSheetsToUnity and hands its rows to the caller's callback as
 * RowData. A load stores the callback and sets a busy flag, both in static fields shared by all
 * callers. OnRawDataLoaded collects rows from index 1 until a row's first cell is empty or a row
 * cannot be read. It then invokes the callback and clears both fields. ResetStatus clears the busy
 * flag and SheetsLoader.importingAll by hand.
 */
using System;
using System.Collections.Generic;
using GoogleSheetsToUnity;
using UnityEngine;

namespace Cult.Helper
{
    public static class GoogleSheetsHelper
    {
        static private Action<List<RowData>> _onSheetLoadedCallback;

        static private bool _loadingInProgress;

        public static void LoadSheetAsync(SheetImportData sheetImportData, out EImportStatus importStatus)
        {
            LoadSheetAsync(sheetImportData.SheetId, sheetImportData.WorksheetName, sheetImportData.Callback,
                out importStatus);
        }

        public static void LoadSheetAsync(string sheetId, string workSheetName, Action<List<RowData>> callback,
            out EImportStatus importStatus)
        {
            try
            {
                // InProgress is reported even when the request is dropped because another load is
                // running. Error is reported only when an exception is thrown during this call.
                importStatus = EImportStatus.InProgress;
                var sheetRequest = CreateSheetRequest(sheetId, workSheetName);
                LoadSheetAsync(sheetRequest, callback);
            }
            catch (Exception e)
            {
                importStatus = EImportStatus.Error;
                Debug.LogError(e);
                _loadingInProgress = false;
            }
        }

        public static SheetRequest CreateSheetRequest(string sheetId, string workSheetName)
        {
            return new SheetRequest(sheetId, workSheetName);
        }

        public static void LoadSheetAsync(SheetRequest sheetRequest, Action<List<RowData>> onLoadedCallback)
        {
            // Only one load runs at a time: a call made while the flag is set is dropped without
            // notice, and its callback is never invoked.
            if (_loadingInProgress)
                return;

            _loadingInProgress = true;
            SpreadsheetManager.Read(sheetRequest.SheetData, OnRawDataLoaded, false);
            _onSheetLoadedCallback = onLoadedCallback;
        }

        private static void OnRawDataLoaded(GstuSpreadSheet sheetData)
        {
            List<RowData> dataRows = new List<RowData>();
            int index = 1;
            bool isLastRecord;
            List<GSTU_Cell> currentData;
            try
            {
                currentData = sheetData.rows[index];
                // in google sheets data will be readed to the end of filled data, so empty records will be null
                isLastRecord = string.IsNullOrEmpty(currentData[0].value);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                // An unreadable sheet is only logged: its callback is dropped and the busy flag
                // cleared, so later loads still run.
                _onSheetLoadedCallback = null;
                _loadingInProgress = false;
                return;
            }

            while (!isLastRecord)
            {
                dataRows.Add(new RowData(currentData));
                ++index;
                try
                {
                    currentData = sheetData.rows[index];
                    isLastRecord = string.IsNullOrEmpty(currentData[0].value);
                }
                catch (Exception)
                {
                    // A row that cannot be read also ends the list, and the rows already collected
                    // are still delivered. For example, rows 1 to 3 filled and row 4 empty yield
                    // three RowData.
                    isLastRecord = true;
                }
            }

            _onSheetLoadedCallback.Invoke(dataRows);
            _onSheetLoadedCallback = null;
            _loadingInProgress = false;
        }

        public static void ResetStatus()
        {
            _loadingInProgress = false;
            SheetsLoader.importingAll = false;
        }
    }

    public class RowData
    {
        public List<GSTU_Cell> cells = new List<GSTU_Cell>();

        public RowData(List<GSTU_Cell> row)
        {
            this.cells = row;
        }
    }

    public class SheetRequest
    {
        internal GSTU_Search SheetData { get; }

        public SheetRequest(string sheetId, string workSheetName)
        {
            // The range is fixed at A1:AZ100, which is 52 columns by 100 rows, so cells outside it
            // are never requested.
            SheetData = new GSTU_Search(sheetId, workSheetName, "A1", "AZ100");
        }
    }
}
