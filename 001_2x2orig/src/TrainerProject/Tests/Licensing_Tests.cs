/*
 * Tests the licence checks against real per-user state: the licence file in the app-data folder
 * and the installer's registry key. The tests depend on their order. TestMistypedNumberRefused
 * expects the Expired state that the trial test leaves behind. Run restores a fresh evaluation in
 * its finally block, whether the tests passed or not.
 */
using System;
using System.Globalization;
using GALRINOR.Common;
using GALRINOR.Common.Licensing;
using Microsoft.Win32;

namespace EvnoZo.Tests
{
    class LicensingTests
    {
        void TestInitalizeStartsEvaluation()
        {
            TestUtil.FreshEvaluation();
            LicenseType licType;
            int daysLeft;
            TestUtil.AreEqual(LicenseStatus.Ok, LicenseFileManager.CheckLicense(out licType, out daysLeft), "new evaluation");
            TestUtil.AreEqual(LicenseType.Evaluation, licType, "licence type");
            // The test accepts either 6 or 7 days left for a 7-day evaluation started just now.
            TestUtil.Check(daysLeft == 6 || daysLeft == 7, "7 days of evaluation, got " + daysLeft);
        }

        // the expiry time is read back in 24-hour form: an evaluation ending this afternoon is still running
        void TestEvaluationEndsAtItsHour()
        {
            DateTime now = DateTime.Now;
            // At 15:20 the expiry is 15:20:30, and at 09:00 it is 12:00. Either way it lies later
            // on the same day, in the afternoon or at noon. The 30-second margin assumes the check
            // runs within that time.
            DateTime expire = now.Hour >= 12 ? now.AddSeconds(30) : now.Date.AddHours(12);
            LicenseFileManager.SaveLicence(LicenseFileManager.CreateEvaluationLicense(expire), LicenseFileManager.LicenceFileName);
            TestUtil.AreEqual(LicenseStatus.Ok, LicenseFileManager.CheckLicense(), "evaluation ending at " + expire);
        }

        void TestTrialNotRestartedWithoutLicenceFile()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LicInstaller.KeyName))
            {
                // The install date is written in yyyyMMdd form with the invariant culture, set to
                // 8 days back.
                key.SetValue("InstallDate", DateTime.Today.AddDays(-8).ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }
            // With no licence file, Initalize must not start a new evaluation, so the status has
            // to be Expired.
            FileUtil.CondRemoveFile(LicenseFileManager.LicenceFileName);
            LicenseFileManager.Initalize(Program.ProgName);
            TestUtil.AreEqual(LicenseStatus.Expired, LicenseFileManager.CheckLicense(), "evaluation installed 8 days ago");
        }

        void TestMistypedNumberRefused()
        {
            TestUtil.Check(!LicenseFileManager.EnterLicence("1234-5678-9ABC-DEF0"), "a mistyped number is refused");
            TestUtil.Check(!LicenseFileManager.EnterLicence(""), "an empty number is refused");
            // Both refused numbers leave the Expired status from the previous test unchanged.
            TestUtil.AreEqual(LicenseStatus.Expired, LicenseFileManager.CheckLicense(), "a refused number leaves the licence as it was");
        }

        void TestMissingOrCorruptLicenceInvalid()
        {
            FileUtil.CondRemoveFile(LicenseFileManager.LicenceFileName);
            TestUtil.AreEqual(LicenseStatus.Invalid, LicenseFileManager.CheckLicense(), "no licence file");

            // A file holding text that cannot be read as a licence counts as Invalid, the same as
            // no file at all.
            FileUtil.SaveString(LicenseFileManager.LicenceFileName, "TTT04abcd0102030405");
            TestUtil.AreEqual(LicenseStatus.Invalid, LicenseFileManager.CheckLicense(), "corrupt licence file");
        }

        public void Run()
        {
            try
            {
                TestInitalizeStartsEvaluation();
                TestEvaluationEndsAtItsHour();
                TestTrialNotRestartedWithoutLicenceFile();
                TestMistypedNumberRefused();
                TestMissingOrCorruptLicenceInvalid();
            }
            finally
            {
                // Whatever failed, the next test class starts from a fresh evaluation.
                TestUtil.FreshEvaluation();
            }
        }
    }
}
