/*
 * Keeps a rolling log of sync events in PVStorage. Each Append reloads the stored text, drops the
 * oldest lines, adds a line of Unix seconds, action, success flag and reason separated by commas,
 * then writes the whole log back. GetLog reloads from storage, so the list field holds no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;
using MidaVel.Plugin.LitJson;
using System.Text;


namespace MidaVel.Plugin.Backend
{
	public class ResponseLog	{
		
		private const string PVSTORAGELOGADDRESS = "PVPlugin.Response.Log";
		private const uint LOG_MAX_LINES = 30;
		private List<string> loglist;
		public enum SyncAction{
			SYNC_CALLED,
			SYNC_PROGRESS,
			SYNC_END
		};
		
		private DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		
		public ResponseLog() {
			
		}
		public void Append(SyncAction action, bool success, string reason) {
			LoadLogAsListOfLines();
			// Removing until the count is below 30, before adding, caps the log at 30 lines: 30
			// stored lines drop to 29, then the new line makes 30 again.
			while(loglist.Count >= LOG_MAX_LINES){
				loglist.RemoveAt(0);
			}
			loglist.Add(
				getTimestamp().ToString()+","+
				action.ToString()+","+
				success.ToString()+","+
				reason);
			
			PVStorage.SetString(PVSTORAGELOGADDRESS, LogLinesToString());
		}
		public string GetLog(){
			LoadLogAsListOfLines();
			return LogLinesToString();
		}
		
		private string LogLinesToString() {
			// Split always returns at least one element, so Aggregate never gets an empty list; an
			// empty store becomes a single empty line.
			return loglist.Aggregate((i,j)=>i+"\n"+j);
		}
		
		private void LoadLogAsListOfLines(){
			string fullLog = PVStorage.GetString(PVSTORAGELOGADDRESS,"");
			loglist = new List<string>(fullLog.Split('\n'));
		}

		private int getTimestamp() {
			// Get the total seconds since the Unix epoch
			return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
		}


	}
}
