/*
 * Loads a user's two ordered lists of action steps from the text files "<username>.raw.act" and
 * "<username>.act", runs one list against a file chosen by its extension, and writes both lists
 * back. Each line is matched against a keyword prefix and the rest of the line is handed to that
 * step type's Parse method, while unrecognised lines are skipped. Run passes the filename by
 * reference through every step in turn. Save writes each non-empty list, deletes the file of an
 * empty list, and removes the old user's files when the username has changed.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

using engine;
using engine.Actions;
using engine.ImageDB;

namespace engine.Actions {
	public class ActionFile {
		/// <summary>
		/// Steps for raw camera files (NEF, CRW, CR2), filled from the ".raw.act" file.
		/// </summary>
		internal ArrayList rawSteps = new ArrayList();
		internal ArrayList genericSteps = new ArrayList();
		internal ImageDatabase database = null;
		/// <summary>
		/// Set when a REGISTER line is read from either file.
		/// </summary>
		internal bool registered = false;
		/// <summary>
		/// Name the steps were loaded under; Save compares it with the new name to decide whether
		/// to delete the old files.
		/// </summary>
		string oldUsername = "";

		public ActionFile() {}

		public ActionFile(string username) : this(username, null) { }

		internal ActionFile(string username, ImageDatabase db) {
			oldUsername = username;
			database = db;
			// A null username leaves both lists empty and touches no files.
			if (username == null) {
				return;
			}
			if (File.Exists(username + ".raw.act")) {
				// Any read or parse failure silently stops loading this file and keeps the steps
				// already added.
				try {
					StreamReader reader = new StreamReader(username + ".raw.act", Encoding.ASCII);
					string line;
					while ((line = reader.ReadLine()) != null) {
						// Keywords are matched on the upper-cased line, so case does not matter,
						// but the argument keeps its original case. The length check needs text
						// after the keyword: "TRIGGER x" (9 characters) is parsed, while "TRIGGER
						// " (8) is skipped.
						if (line.ToUpper().StartsWith("TRIGGER ") && line.Length > 8) {
							rawSteps.Add(Trigger.Parse(line.Substring(8), true));
						} else if (line.ToUpper().StartsWith("COPY ") && line.Length > 5) {
							rawSteps.Add(Copy.Parse(line.Substring(5)));
						} else if (line.ToUpper().StartsWith("MOVE ") && line.Length > 5) {
							rawSteps.Add(Move.Parse(line.Substring(5)));
						} else if (line.ToUpper().StartsWith("REGISTER")) {
							rawSteps.Add(Register.Parse(username, database));
							registered = true;
						}
					}
					reader.Close();
				} catch {}
			}
			if (File.Exists(username + ".act")) {
				try {
					StreamReader reader = new StreamReader(username + ".act", Encoding.ASCII);
					string line;
					while ((line = reader.ReadLine()) != null) {
						if (line.ToUpper().StartsWith("TRIGGER ") && line.Length > 8) {
							genericSteps.Add(Trigger.Parse(line.Substring(8), true));
						} else if (line.ToUpper().StartsWith("COPY ") && line.Length > 5) {
							genericSteps.Add(Copy.Parse(line.Substring(5)));
						} else if (line.ToUpper().StartsWith("MOVE ") && line.Length > 5) {
							genericSteps.Add(Move.Parse(line.Substring(5)));
						} else if (line.ToUpper().StartsWith("REGISTER")) {
							genericSteps.Add(Register.Parse(username, database));
							registered = true;
						}
					}
					reader.Close();
				} catch {}
			}
		}

		public void Run(ref string filename) {
			ArrayList steps;
			// Only the end of the name is tested, ignoring case, so "a.nef" uses the raw steps and
			// every other name uses the generic steps.
			if (filename.ToUpper().EndsWith("NEF") || filename.ToUpper().EndsWith("CRW") || filename.ToUpper().EndsWith("CR2")) {
				steps = rawSteps;
			} else {
				steps = genericSteps;
			}
			foreach (ActionFileItem afi in steps) {
				// Each step sees the filename as left by the previous step.
				afi.Run(ref filename);
			}
		}
		
		public void Save(string username) {
			// The old user's files are removed before the new ones are written, and failures to
			// delete them are ignored.
			if (oldUsername != null && oldUsername != username) {
				try {
					if (File.Exists(oldUsername + ".act")) {
						File.Delete(oldUsername + ".act");
					}
					if (File.Exists(oldUsername + ".raw.act")) {
						File.Delete(oldUsername + ".raw.act");
					}
				} catch {}
			}
			StreamWriter output;
			// An empty list deletes its file instead of writing an empty one, so the next load
			// finds no steps.
			if (genericSteps.Count > 0) {
				output = new StreamWriter(username + ".act", false, Encoding.ASCII);
				foreach (ActionFileItem afi in genericSteps) {
					afi.save(output);
				}
				output.Close();
			} else {
				if (File.Exists(username + ".act")) {
					File.Delete(username + ".act");
				}
			}
			if (rawSteps.Count > 0) {
				output = new StreamWriter(username + ".raw.act", false, Encoding.ASCII);
				foreach (ActionFileItem afi in rawSteps) {
					afi.save(output);
				}
				output.Close();
			} else {
				if (File.Exists(username + ".raw.act")) {
					File.Delete(username + ".raw.act");
				}
			}
		}
	}
}
