/*
 * Holds a sheet id, a worksheet name and a callback that takes the imported rows. The constructor
 * sets all three once, and getters only read them, so a caller can pass the request around without
 * it being changed.
 */
using System;
using System.Collections.Generic;
using Cult.Helper;
using UnityEngine;

namespace Cult
{
	public class SheetImportData
	{
		private string _sheetId;
		private string _worksheetName;
		private Action<List<RowData>> _callback;

		public SheetImportData(string sheetId, string worksheetName, Action<List<RowData>> callback)
		{
			_sheetId = sheetId;
			_worksheetName = worksheetName;
			_callback = callback;
		}

		public string SheetId
		{
			get { return _sheetId; }
		}

		public string WorksheetName
		{
			get { return _worksheetName; }
		}

		public Action<List<RowData>> Callback
		{
			get { return _callback; }
		}
	}
}
