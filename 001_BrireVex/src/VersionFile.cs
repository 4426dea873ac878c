/*
 * Reads an XML profile whose profile/rule entries each describe a product rule, selects one rule
 * as current, and exposes its fields for WPF binding. Init must run first. gotoFirstRule or
 * lookupRule then sets the current rule, which the properties read. Set strings take the form
 * "a~b" for an inclusive range, "a,b,c" for a list, or a single value, with quotes stripped.
 * Feature flags become Visibility values. Several getters read the current rule without a null
 * guard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Xml;

namespace BrireVex
{
	internal class VersionFile : INotifyPropertyChanged
	{
		/// <summary>
		/// Stays null until Init; IsInitSuccess only checks this.
		/// </summary>
		private XmlDocument doc;

		/// <summary>
		/// The current rule; null until gotoFirstRule or a sid match in lookupRule. device_typeSet,
		/// check_mask, pidSet, vidSet and sidSet dereference it directly.
		/// </summary>
		private XmlNode ruleNode;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// PropertyChanged lets bound controls refresh after the current rule changes.
		/// </summary>
		protected void Notify(string propName)
		{
			bool flag = this.PropertyChanged != null;
			if (flag)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}

		public void Init(string strXML)
		{
			this.doc = new XmlDocument();
			this.doc.LoadXml(strXML);
		}

		/// <summary>
		/// With no rules, Item(0) returns null and ruleNode becomes null.
		/// </summary>
		public void gotoFirstRule()
		{
			XmlNodeList xmlNodeList = this.doc.SelectNodes("profile/rule");
			this.ruleNode = xmlNodeList.Item(0);
		}

		/// <summary>
		/// Rules are scanned in document order. A rule whose product_id is "ALL" returns true at
		/// once without changing ruleNode or raising notifications. Otherwise the first rule whose
		/// sid_set holds sid becomes current, e.g. sid 11 matches "10~12".
		/// </summary>
		public bool lookupRule(int sid)
		{
			XmlNodeList xmlNodeList = this.doc.SelectNodes("profile/rule");
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode xmlNode = xmlNodeList.Item(i);
				bool flag = xmlNode.SelectSingleNode("product_id").InnerText == "ALL";
				if (flag)
				{
					return true;
				}
				XmlNode xmlNode2 = xmlNode.SelectSingleNode("sid_set");
				List<ushort> list = this.parseSid_setStringToList(xmlNode2.InnerText);
				foreach (ushort num in list)
				{
					bool flag2 = (int)num == sid;
					if (flag2)
					{
						this.ruleNode = xmlNode;
						// Only these three properties are announced; bindings to the other
						// visibility properties do not refresh when the rule changes.
						this.Notify("IsTCSCConvertVisible");
						this.Notify("IsRecitationVisible");
						this.Notify("IsSignatureVisible");
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Concatenates the sid sets of every rule in document order, keeping duplicates.
		/// </summary>
		public List<ushort> allRuleNoteSidSet()
		{
			List<ushort> list = new List<ushort>();
			XmlNodeList xmlNodeList = this.doc.SelectNodes("profile/rule");
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode xmlNode = xmlNodeList.Item(i);
				XmlNode xmlNode2 = xmlNode.SelectSingleNode("sid_set");
				List<ushort> collection = this.parseSid_setStringToList(xmlNode2.InnerText);
				list.AddRange(collection);
			}
			return list;
		}

		public bool IsInitSuccess()
		{
			return this.doc != null;
		}

		/// <summary>
		/// Comes from PathManager, not from the XML.
		/// </summary>
		public string ProductID
		{
			get
			{
				return PathManager.GetProductId();
			}
		}

		public List<int> device_typeSet
		{
			get
			{
				XmlNode xmlNode = this.ruleNode.SelectSingleNode("device_type");
				return this.parsetypeSet_ToList(xmlNode.InnerText);
			}
		}

		/// <summary>
		/// Decimal values: "1~3" gives 1, 2, 3; "4,7" gives 4 and 7; "5" gives 5. With several
		/// tildes only the first and last parts count, so "1~5~9" gives 1 to 9. A start above the
		/// end gives an empty list, and empty text throws FormatException.
		/// </summary>
		private List<int> parsetypeSet_ToList(string type_set)
		{
			string text = type_set.Replace("\"", "");
			List<int> list = new List<int>();
			string[] array = text.Split(new char[]
			{
				'~'
			});
			bool flag = array.Length == 0;
			List<int> result;
			if (flag)
			{
				result = list;
			}
			else
			{
				bool flag2 = array.Length == 1;
				if (flag2)
				{
					string[] array2 = text.Split(new char[]
					{
						','
					});
					bool flag3 = array2.Length == 0;
					if (flag3)
					{
						result = list;
						return result;
					}
					bool flag4 = array2.Length == 1;
					if (flag4)
					{
						list.Add(int.Parse(array2[0]));
					}
					else
					{
						foreach (string s in array2)
						{
							list.Add(int.Parse(s));
						}
					}
				}
				else
				{
					int num = int.Parse(array[0]);
					int num2 = int.Parse(array[array.Length - 1]);
					for (int j = num; j <= num2; j++)
					{
						list.Add(j);
					}
				}
				result = list;
			}
			return result;
		}

		/// <summary>
		/// Parsed as a decimal int from the rule's check_mask text.
		/// </summary>
		public int check_mask
		{
			get
			{
				return int.Parse(this.ruleNode.SelectSingleNode("check_mask").InnerText);
			}
		}

		public List<ushort> pidSet
		{
			get
			{
 				string text = this.ruleNode.SelectSingleNode("pid").InnerText;
				text = text.Replace("0x", "");
				// The getter strips "0x" first, because the parser reads bare hex digits.
				return this.parseID_setStringToList(text);
			}
		}

		public List<ushort> vidSet
		{
			get
			{
				string text = this.ruleNode.SelectSingleNode("vid").InnerText;
				text = text.Replace("0x", "");
				return this.parseID_setStringToList(text);
			}
		}

		/// <summary>
		/// Same shapes as parsetypeSet_ToList but hex: "0B05~0B07" gives 0x0B05, 0x0B06, 0x0B07.
		/// The loop counter is an int, so an end of FFFF still stops instead of wrapping.
		/// </summary>
		private List<ushort> parseID_setStringToList(string id_set)
		{
			string text = id_set.Replace("\"", "");
			List<ushort> list = new List<ushort>();
			string[] array = text.Split(new char[]
			{
				'~'
			});
			bool flag = array.Length == 0;
			List<ushort> result;
			if (flag)
			{
				result = list;
			}
			else
			{
				bool flag2 = array.Length == 1;
				if (flag2)
				{
					string[] array2 = text.Split(new char[]
					{
						','
					});
					bool flag3 = array2.Length == 0;
					if (flag3)
					{
						result = list;
						return result;
					}
					bool flag4 = array2.Length == 1;
					if (flag4)
					{
						list.Add(ushort.Parse(array2[0], NumberStyles.HexNumber));
					}
					else
					{
						foreach (string s in array2)
						{
							list.Add(ushort.Parse(s, NumberStyles.HexNumber));
						}
					}
				}
				else
				{
					ushort num = ushort.Parse(array[0], NumberStyles.HexNumber);
					ushort num2 = ushort.Parse(array[array.Length - 1], NumberStyles.HexNumber);
					for (int num3 = num; num3 <= num2; num3 += 1)
					{
						list.Add((ushort)num3);
					}
				}
				result = list;
			}
			return result;
		}

		public List<ushort> sidSet
		{
			get
			{
				string text = this.ruleNode.SelectSingleNode("sid_set").InnerText;
				return this.parseSid_setStringToList(text);
			}
		}

		/// <summary>
		/// Same shapes with decimal ushort values, e.g. "8~10" gives 8, 9, 10; values above 65535
		/// throw OverflowException.
		/// </summary>
		private List<ushort> parseSid_setStringToList(string sid_set)
		{
			string text = sid_set.Replace("\"", "");
			List<ushort> list = new List<ushort>();
			string[] array = text.Split(new char[]
			{
				'~'
			});
			bool flag = array.Length == 0;
			List<ushort> result;
			if (flag)
			{
				result = list;
			}
			else
			{
				bool flag2 = array.Length == 1;
				if (flag2)
				{
					string[] array2 = text.Split(new char[]
					{
						','
					});
					bool flag3 = array2.Length == 0;
					if (flag3)
					{
						result = list;
						return result;
					}
					bool flag4 = array2.Length == 1;
					if (flag4)
					{
						list.Add(ushort.Parse(array2[0]));
					}
					else
					{
						foreach (string s in array2)
						{
							list.Add(ushort.Parse(s));
						}
					}
				}
				else
				{
					ushort num = ushort.Parse(array[0]);
					ushort num2 = ushort.Parse(array[array.Length - 1]);
					for (int num3 = num; num3 <= num2; num3 += 1)
					{
						list.Add((ushort)num3);
					}
				}
				result = list;
			}
			return result;
		}

		public string area
		{
			get
			{
				// Returns an empty string when no rule is selected rather than throwing.
				return (this.ruleNode == null) ? "" : this.ruleNode.SelectSingleNode("area").InnerText;
			}
		}

		/// <summary>
		/// With no current rule the locale is rejected. An area of "All", in any case, accepts
		/// every locale. An installed UI culture whose name starts with "en" is accepted for sid 8,
		/// 9, 10 or 22 regardless of area. Otherwise the full culture name, e.g. "zh-TW", must
		/// match an area entry case-insensitively.
		/// </summary>
		public bool IsLocaleValid(int sid)
		{
			bool flag = this.ruleNode == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				string innerText = this.ruleNode.SelectSingleNode("area").InnerText;
				string name = CultureInfo.InstalledUICulture.Name;
				bool flag2 = innerText.Trim().ToLower() == "All".ToLower();
				if (flag2)
				{
					result = true;
				}
				else
				{
					bool flag3 = name.Substring(0, 2) == "en" && (sid == 8 || sid == 9 || sid == 10 || sid == 22);
					if (flag3)
					{
						result = true;
					}
					else
					{
						string[] array = innerText.Split(new char[]
						{
							','
						});
						foreach (string b in array)
						{
							bool flag4 = name.ToLower() == b.Trim().ToLower();
							if (flag4)
							{
								return true;
							}
						}
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A flag is on only when the child node exists and its text is exactly "1"; "true" or " 1"
		/// count as off.
		/// </summary>
		private bool IsFunctionEnabled(string functionName)
		{
			bool flag = this.ruleNode == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				XmlNode xmlNode = this.ruleNode.SelectSingleNode(functionName);
				bool flag2 = xmlNode != null && xmlNode.InnerText == "1";
				if (flag2)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Collapsed removes the control from layout instead of just hiding it.
		/// </summary>
		public Visibility IsSignatureVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("signature");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsRecitationVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("recitation");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsTCSCConvertVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("tc_sc_convert");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsFullScreenSinglePadVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("fullscreen_single_pad");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsFullScreenFreePadVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("fullscreen_free_pad");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsFullScreenDoublePadVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("fullscreen_double_pad");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		/// <summary>
		/// Shown when the free pad or double pad is enabled; the single pad flag is not considered.
		/// </summary>
		public Visibility IsFullScreenWritingSettingVisible
		{
			get
			{
				bool flag = this.ruleNode == null;
				Visibility result;
				if (flag)
				{
					result = Visibility.Collapsed;
				}
				else
				{
					bool flag2 = this.IsFullScreenFreePadVisible == Visibility.Visible || this.IsFullScreenDoublePadVisible == Visibility.Visible;
					if (flag2)
					{
						result = Visibility.Visible;
					}
					else
					{
						result = Visibility.Collapsed;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// This and the following properties follow the same pattern, each reading its own flag
		/// name from the current rule.
		/// </summary>
		public Visibility IsExtendVirtualButtonVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("extend_virtual_button");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsPadDirectionVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("pad_direction");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsIDMatchVisible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("id_match");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsENG_UI_Visible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("eng_ui");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		public Visibility IsJPN_UI_Visible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("jpn_ui");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		/// <summary>
		/// Collapsed as well when no rule is selected, since IsFunctionEnabled returns false then.
		/// </summary>
		public Visibility IsJPN_Kernel_Visible
		{
			get
			{
				bool flag = this.IsFunctionEnabled("jpn_kernel");
				Visibility result;
				if (flag)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}
	}
}
