/*
 * Keeps a product licence in a per-application file. Initalize sets the path and writes a
 * seven-day evaluation licence if none exists, EnterLicence stores only a valid regular key, and
 * CheckLicense reads, decrypts and validates the stored string. Stored text is encrypted with
 * DPAPI at machine scope, with a time-derived salt used as entropy and kept in clear before the
 * ciphertext. The static file path is shared by every method, so Initalize or the LicenceFileName
 * setter must run before saving or checking.
 */
using System;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using GALRINOR.Common;
using log4net;

namespace GALRINOR.Common.Licensing
	{
	public class LicenseFileManager
		{
		const string _DT_FORMAT = "yyMMdd HHmmss";
		const string _TAG_EVAL = "eval";
		static string _licenceFileName;

		public static string LicenceFileName
			{
			get
				{
				return _licenceFileName;
				}
			set
				{
				_licenceFileName = value;
				}
			}

		/// <summary>
		/// Returns false without touching dtExpire for a string that does not start with the tag; a
		/// tagged string whose remainder does not match yyMMdd HHmmss exactly is logged and also
		/// treated as not an evaluation.
		/// </summary>
		static bool IsEvaluationLicense(string lic, ref DateTime dtExpire)
			{
			if (!lic.StartsWith(_TAG_EVAL)) return false;
			CultureInfo ci = CultureInfo.InvariantCulture;
			string tmp = lic.Substring(_TAG_EVAL.Length);
			try
				{
				dtExpire = DateTime.ParseExact(tmp, _DT_FORMAT, ci);
				}
			catch (Exception ex)
				{
				logger.Error("Error parsing date string:" + tmp, ex);
				return false;
				}
			return true;
			}

		static LicenseStatus InternalCheckLicense(string lic, bool acceptEval, out LicenseType licType, out int evalDaysLeft)
			{
			// These defaults mean Unknown type and unlimited days, and they stay so for every
			// Invalid return before the length check.
			evalDaysLeft = int.MaxValue;
			licType = LicenseType.Unknown;
			DateTime dtExpire = DateTime.MinValue;
			if (acceptEval)
				{
				if (IsEvaluationLicense(lic, ref dtExpire))
					{
					licType = LicenseType.Evaluation;
					DateTime dtNow = DateTime.Now;
					if (dtNow > dtExpire)
						{
						evalDaysLeft = 0;
						logger.Debug("License is expired");
						return LicenseStatus.Expired;
						}
					// TotalDays is truncated, so 2.9 days remaining reports 2; for regular
					// licences evalDaysLeft stays int.MaxValue.
					evalDaysLeft = (int) (dtExpire - dtNow).TotalDays;
					return LicenseStatus.Ok;
					}
				}

			// When acceptEval is false, or the tag or date does not parse, the string falls
			// through to the regular-key check.
			if (String.IsNullOrEmpty(lic)) return LicenseStatus.Invalid;

			// Dashes and surrounding spaces go first, so ABCD-EFGH-0000-002A becomes
			// ABCDEFGH0000002A: data ABCDEFGH and claimed hash 0000002A, parsed as hex to 42.
			lic = lic.Replace("-", "").Trim();
			if (lic.Length < 8 + 8) return LicenseStatus.Invalid;
			licType = LicenseType.Regular;

			//Calculate hash on data
			//Find hash in license
			//if match - lic is OK - else - return LicenseStatus.Invalid;
			try
				{
				string txt = lic.Substring(0, 8);
				int hashDat = Algo.SimpleHash(txt);
				string sClaimedHash = lic.Substring(8);
				int hashClaimed = int.Parse(sClaimedHash, System.Globalization.NumberStyles.HexNumber);
				if (hashClaimed == hashDat)
					{
					return LicenseStatus.Ok;
					}
				logger.Debug("License is invalid");
				return LicenseStatus.Invalid;
				}
			catch
				{
				// A claimed part that is not hex, or too large for an int, ends here as Invalid.
				return LicenseStatus.Invalid;
				}
			}

		public static string CreateEvaluationLicense(DateTime dtExpire)
			{
			string s = string.Format("{0}{1}", _TAG_EVAL, dtExpire.ToString(_DT_FORMAT));
			return s;
			}

		public static void Initalize(string progName)
			{
			try
				{
				string appName = progName;
				string licFileName = "licence.txt";
				string licPath = FileUtil.MakeAppDataPath(appName, licFileName);
				LicenceFileName = licPath;
				if (!File.Exists(_licenceFileName))
					{
					DateTime dtInstall;
					if (!LicInstaller.GetLicInstallDate(out dtInstall))
						{
						throw new Exception("Failed to retrieve installation date");
						}
					// The evaluation period runs seven days from the installation date, not from
					// the first run.
					DateTime dtExp = dtInstall.AddDays(7.0);
					string licStr = LicenseFileManager.CreateEvaluationLicense(dtExp);
					LicenseFileManager.SaveLicence(licStr);
					}
				}
			catch (Exception ex)
				{
				// Failures are only logged and never reach the caller.
				logger.Error("Failed to initialize licencing", ex);
				}
			}

		public static bool EnterLicence(string s)
			{
			LicenseType licType;
			int evalDaysLeft;
			// acceptEval is false, so an evaluation string entered by the user is judged only as a
			// regular key.
			LicenseStatus ls = InternalCheckLicense(s, false, out licType, out evalDaysLeft);
			if (ls != LicenseStatus.Ok)
				return false;
			// The string is saved as entered, dashes included; the check strips them again on
			// every read.
			SaveLicence(s);
			return true;
			}

		private static void SaveLicence(string lic)
			{
			SaveLicence(lic, _licenceFileName);
			}

		private static ILog logger = LogManager.GetLogger(typeof(LicenseFileManager));

		public static void SaveLicence(string lic, string fileName)
			{
			byte[] data = System.Text.ASCIIEncoding.ASCII.GetBytes(lic.ToCharArray());
			// Ticks cast to int may be negative, so the salt is 12 digits or a minus sign plus 12
			// digits, and the length field is 12 or 13.
			string salt = ((int) DateTime.Now.Ticks).ToString("000000000000");
			byte[] optEntropy = System.Text.ASCIIEncoding.ASCII.GetBytes(salt.ToCharArray());
			byte[] protectedData = ProtectedData.Protect(data, optEntropy, DataProtectionScope.LocalMachine);
			string strData = StrUtil.ByteToHex(protectedData);

			// Layout: TTT, a two-digit salt length, the salt, then the hex ciphertext;
			// CheckLicense parses exactly this form.
			string txt = "TTT" + salt.Length.ToString("00") + salt + strData;
			FileUtil.SaveString(fileName, txt);
			}

		public static LicenseStatus CheckLicense()
			{
			LicenseType licType;
			int evalDaysLeft;
			return CheckLicense(out licType, out evalDaysLeft);
			}

		public static LicenseStatus CheckLicense(out LicenseType licType, out int evalDaysLeft)
			{
			evalDaysLeft = int.MaxValue;
			try
				{
				string txt = FileUtil.LoadString(_licenceFileName);
				string pwt;
				byte [] optEntropy = null;
				// Text without the prefix is taken as bare hex ciphertext with no entropy.
				if (txt.StartsWith("TTT"))
					{
					string strSaltLen = txt.Substring(3,2);
					int nSaltLen = int.Parse(strSaltLen);
					// A length above 32 is rejected before it is used to cut the salt.
					if (nSaltLen > 32)
						{
						licType = LicenseType.Unknown;
						return LicenseStatus.Invalid;
						}
					string strSalt = txt.Substring(5,nSaltLen);
					optEntropy = System.Text.ASCIIEncoding.ASCII.GetBytes(strSalt.ToCharArray());
					pwt = txt.Substring(5+nSaltLen);
					}
				else
					pwt = txt;

				byte[] encData = StrUtil.HexToByte(pwt);
				// LocalMachine scope ties the data to this computer; Unprotect throws with the
				// wrong entropy or on another machine, which the catch turns into Invalid.
				byte[] decData = ProtectedData.Unprotect(encData, optEntropy, DataProtectionScope.LocalMachine);

				string lic = System.Text.ASCIIEncoding.ASCII.GetString(decData);
				return InternalCheckLicense(lic, true, out licType, out evalDaysLeft);
				}
			catch (Exception ex)
				{
				logger.Debug("License check failed:" + ex.Message);
				licType = LicenseType.Unknown;
				return LicenseStatus.Invalid;
				}
			}
		}
	}
