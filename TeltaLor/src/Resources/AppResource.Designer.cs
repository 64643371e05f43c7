namespace TeltaLor.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TeltaLor.Resources.AppResource", typeof(AppResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AboveLimit {
            get {
                return ResourceManager.GetString("AboveLimit", resourceCulture);
            }
        }
        
        internal static string AccessTokenWasCleared {
            get {
                return ResourceManager.GetString("AccessTokenWasCleared", resourceCulture);
            }
        }
        
        internal static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        internal static string ActivityPercent {
            get {
                return ResourceManager.GetString("ActivityPercent", resourceCulture);
            }
        }

        internal static string Advanced {
            get {
                return ResourceManager.GetString("Advanced", resourceCulture);
            }
        }
        
        internal static string ApplyChanges {
            get {
                return ResourceManager.GetString("ApplyChanges", resourceCulture);
            }
        }
        
        internal static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }
        
        internal static string AreYouSureYouWantToProceed {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToProceed", resourceCulture);
            }
        }
        
        internal static string BelowLimit {
            get {
                return ResourceManager.GetString("BelowLimit", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        internal static string ChangePasswordDescription {
            get {
                return ResourceManager.GetString("ChangePasswordDescription", resourceCulture);
            }
        }
        
        internal static string CheckAgain {
            get {
                return ResourceManager.GetString("CheckAgain", resourceCulture);
            }
        }
        
        internal static string CloudCoverPercent {
            get {
                return ResourceManager.GetString("CloudCoverPercent", resourceCulture);
            }
        }
        
        internal static string Co2OffsetKg {
            get {
                return ResourceManager.GetString("Co2OffsetKg", resourceCulture);
            }
        }
        
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        internal static string Control {
            get {
                return ResourceManager.GetString("Control", resourceCulture);
            }
        }
        
        internal static string CoolTemp {
            get {
                return ResourceManager.GetString("CoolTemp", resourceCulture);
            }
        }
        
        internal static string Costing {
            get {
                return ResourceManager.GetString("Costing", resourceCulture);
            }
        }
        
        internal static string CurrentDemand {
            get {
                return ResourceManager.GetString("CurrentDemand", resourceCulture);
            }
        }
        
        internal static string CurrentKw {
            get {
                return ResourceManager.GetString("CurrentKw", resourceCulture);
            }
        }
        
        internal static string CurrentStatus {
            get {
                return ResourceManager.GetString("CurrentStatus", resourceCulture);
            }
        }
        
        internal static string DayToNowKwh {
            get {
                return ResourceManager.GetString("DayToNowKwh", resourceCulture);
            }
        }
        
        internal static string DegreesFahrenheit {
            get {
                return ResourceManager.GetString("DegreesFahrenheit", resourceCulture);
            }
        }
        
        internal static string DemandAndUsage {
            get {
                return ResourceManager.GetString("DemandAndUsage", resourceCulture);
            }
        }
        
        internal static string DemandControl {
            get {
                return ResourceManager.GetString("DemandControl", resourceCulture);
            }
        }
        
        internal static string DemandControlDisable {
            get {
                return ResourceManager.GetString("DemandControlDisable", resourceCulture);
            }
        }
        
        internal static string DemandControlEnable {
            get {
                return ResourceManager.GetString("DemandControlEnable", resourceCulture);
            }
        }
        
        internal static string DemandDollarSign {
            get {
                return ResourceManager.GetString("DemandDollarSign", resourceCulture);
            }
        }
        
        internal static string DemandKw {
            get {
                return ResourceManager.GetString("DemandKw", resourceCulture);
            }
        }
        
        internal static string DemandLimitExceeded {
            get {
                return ResourceManager.GetString("DemandLimitExceeded", resourceCulture);
            }
        }
        
        internal static string DemandLimitKw {
            get {
                return ResourceManager.GetString("DemandLimitKw", resourceCulture);
            }
        }
        
        internal static string DemandLimits {
            get {
                return ResourceManager.GetString("DemandLimits", resourceCulture);
            }
        }
        
        internal static string DemandLimitsConfirmationMessage {
            get {
                return ResourceManager.GetString("DemandLimitsConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string DemandPriorities {
            get {
                return ResourceManager.GetString("DemandPriorities", resourceCulture);
            }
        }
        
        internal static string DemandPrioritiesConfirmationMessage {
            get {
                return ResourceManager.GetString("DemandPrioritiesConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string Distribution {
            get {
                return ResourceManager.GetString("Distribution", resourceCulture);
            }
        }
        
        internal static string ElectricVehicles {
            get {
                return ResourceManager.GetString("ElectricVehicles", resourceCulture);
            }
        }
        
        internal static string Energy {
            get {
                return ResourceManager.GetString("Energy", resourceCulture);
            }
        }
        
        internal static string EnergyGeneration {
            get {
                return ResourceManager.GetString("EnergyGeneration", resourceCulture);
            }
        }
        
        internal static string EnergyUsage {
            get {
                return ResourceManager.GetString("EnergyUsage", resourceCulture);
            }
        }
        
        internal static string FailedToRefreshAccessToken {
            get {
                return ResourceManager.GetString("FailedToRefreshAccessToken", resourceCulture);
            }
        }
        
        internal static string FailedToSignIn {
            get {
                return ResourceManager.GetString("FailedToSignIn", resourceCulture);
            }
        }
        
        internal static string FeatureComingSoon {
            get {
                return ResourceManager.GetString("FeatureComingSoon", resourceCulture);
            }
        }
        
        internal static string FetchingYourData {
            get {
                return ResourceManager.GetString("FetchingYourData", resourceCulture);
            }
        }
        
        internal static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        internal static string Generation {
            get {
                return ResourceManager.GetString("Generation", resourceCulture);
            }
        }
        
        internal static string HeatTemp {
            get {
                return ResourceManager.GetString("HeatTemp", resourceCulture);
            }
        }
        
        internal static string HolidayWeekend {
            get {
                return ResourceManager.GetString("HolidayWeekend", resourceCulture);
            }
        }
        
        internal static string HvacActivity {
            get {
                return ResourceManager.GetString("HvacActivity", resourceCulture);
            }
        }
        
        internal static string IndoorAndOutdoorTemps {
            get {
                return ResourceManager.GetString("IndoorAndOutdoorTemps", resourceCulture);
            }
        }
        
        internal static string IndoorTemps {
            get {
                return ResourceManager.GetString("IndoorTemps", resourceCulture);
            }
        }
        
        internal static string IssueContactingTeltaLorServices {
            get {
                return ResourceManager.GetString("IssueContactingTeltaLorServices", resourceCulture);
            }
        }
        
        internal static string IssueUpdatingSwitch {
            get {
                return ResourceManager.GetString("IssueUpdatingSwitch", resourceCulture);
            }
        }
        
        internal static string Kwh {
            get {
                return ResourceManager.GetString("Kwh", resourceCulture);
            }
        }
        
        internal static string LastMonth {
            get {
                return ResourceManager.GetString("LastMonth", resourceCulture);
            }
        }
        
        internal static string LastMonthDollarSign {
            get {
                return ResourceManager.GetString("LastMonthDollarSign", resourceCulture);
            }
        }
        
        internal static string LastMonthsCostsCalc {
            get {
                return ResourceManager.GetString("LastMonthsCostsCalc", resourceCulture);
            }
        }
        
        internal static string LastYear {
            get {
                return ResourceManager.GetString("LastYear", resourceCulture);
            }
        }
        
        internal static string LetsGetYouSignedIn {
            get {
                return ResourceManager.GetString("LetsGetYouSignedIn", resourceCulture);
            }
        }
        
        internal static string LocationDataFailure {
            get {
                return ResourceManager.GetString("LocationDataFailure", resourceCulture);
            }
        }
        
        internal static string LocationDataFailureCheckDevices {
            get {
                return ResourceManager.GetString("LocationDataFailureCheckDevices", resourceCulture);
            }
        }
        
        internal static string LoggingIn {
            get {
                return ResourceManager.GetString("LoggingIn", resourceCulture);
            }
        }
        
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string M2DateDistribution {
            get {
                return ResourceManager.GetString("M2DateDistribution", resourceCulture);
            }
        }
        
        internal static string M2DateHvac {
            get {
                return ResourceManager.GetString("M2DateHvac", resourceCulture);
            }
        }
        
        internal static string M2DateIndoorTemps {
            get {
                return ResourceManager.GetString("M2DateIndoorTemps", resourceCulture);
            }
        }
        
        internal static string M2DateOutdoorTemps {
            get {
                return ResourceManager.GetString("M2DateOutdoorTemps", resourceCulture);
            }
        }
        
        internal static string M2DateSolar {
            get {
                return ResourceManager.GetString("M2DateSolar", resourceCulture);
            }
        }
        
        internal static string MajorLoads {
            get {
                return ResourceManager.GetString("MajorLoads", resourceCulture);
            }
        }
        
        internal static string MaxDemand {
            get {
                return ResourceManager.GetString("MaxDemand", resourceCulture);
            }
        }

        internal static string MaxFahrenheit {
            get {
                return ResourceManager.GetString("MaxFahrenheit", resourceCulture);
            }
        }
       
        internal static string MinFahrenheit {
            get {
                return ResourceManager.GetString("MinFahrenheit", resourceCulture);
            }
        }
        
        internal static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        internal static string MonthToDate {
            get {
                return ResourceManager.GetString("MonthToDate", resourceCulture);
            }
        }
        
        internal static string MonthToDateDemand {
            get {
                return ResourceManager.GetString("MonthToDateDemand", resourceCulture);
            }
        }
        
        internal static string MonthToDateDollarSign {
            get {
                return ResourceManager.GetString("MonthToDateDollarSign", resourceCulture);
            }
        }
        
        internal static string MonthToDateSolar {
            get {
                return ResourceManager.GetString("MonthToDateSolar", resourceCulture);
            }
        }
        
        internal static string MonthToDateUsage {
            get {
                return ResourceManager.GetString("MonthToDateUsage", resourceCulture);
            }
        }
        
        internal static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NetConsumer {
            get {
                return ResourceManager.GetString("NetConsumer", resourceCulture);
            }
        }
        
        internal static string NetGeneration {
            get {
                return ResourceManager.GetString("NetGeneration", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NoDataAvailable {
            get {
                return ResourceManager.GetString("NoDataAvailable", resourceCulture);
            }
        }
        
        internal static string NoDataFound {
            get {
                return ResourceManager.GetString("NoDataFound", resourceCulture);
            }
        }
        
        internal static string NoInternetConnectionAvailable {
            get {
                return ResourceManager.GetString("NoInternetConnectionAvailable", resourceCulture);
            }
        }
        
        internal static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        internal static string NoThermostatsFound {
            get {
                return ResourceManager.GetString("NoThermostatsFound", resourceCulture);
            }
        }
        
        internal static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        internal static string Now {
            get {
                return ResourceManager.GetString("Now", resourceCulture);
            }
        }
        
        internal static string OffPeak {
            get {
                return ResourceManager.GetString("OffPeak", resourceCulture);
            }
        }
        
        internal static string OffPeakCheapEnergy {
            get {
                return ResourceManager.GetString("OffPeakCheapEnergy", resourceCulture);
            }
        }
        
        internal static string OffPeakDemand {
            get {
                return ResourceManager.GetString("OffPeakDemand", resourceCulture);
            }
        }
        
        internal static string OffPeakKwh {
            get {
                return ResourceManager.GetString("OffPeakKwh", resourceCulture);
            }
        }
        
        internal static string OffPeakUsage {
            get {
                return ResourceManager.GetString("OffPeakUsage", resourceCulture);
            }
        }
        
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        internal static string OnOffPeakSolar {
            get {
                return ResourceManager.GetString("OnOffPeakSolar", resourceCulture);
            }
        }
        
        internal static string OnPeak {
            get {
                return ResourceManager.GetString("OnPeak", resourceCulture);
            }
        }
        
        internal static string OnPeakDemand {
            get {
                return ResourceManager.GetString("OnPeakDemand", resourceCulture);
            }
        }
        
        internal static string OnPeakExpensiveEnergy {
            get {
                return ResourceManager.GetString("OnPeakExpensiveEnergy", resourceCulture);
            }
        }
        
        internal static string OnPeakKwh {
            get {
                return ResourceManager.GetString("OnPeakKwh", resourceCulture);
            }
        }
        
        internal static string OnPeakUsage {
            get {
                return ResourceManager.GetString("OnPeakUsage", resourceCulture);
            }
        }
        
        internal static string Outside {
            get {
                return ResourceManager.GetString("Outside", resourceCulture);
            }
        }
        
        internal static string OutsideTemps {
            get {
                return ResourceManager.GetString("OutsideTemps", resourceCulture);
            }
        }
        
        internal static string OverrideDuration {
            get {
                return ResourceManager.GetString("OverrideDuration", resourceCulture);
            }
        }
        
        internal static string PasswordRecoveryEmailSent {
            get {
                return ResourceManager.GetString("PasswordRecoveryEmailSent", resourceCulture);
            }
        }
        
        internal static string PopupNotFoundMessage {
            get {
                return ResourceManager.GetString("PopupNotFoundMessage", resourceCulture);
            }
        }
        
        internal static string PopupNotFoundTitle {
            get {
                return ResourceManager.GetString("PopupNotFoundTitle", resourceCulture);
            }
        }
        
        internal static string PowerKw {
            get {
                return ResourceManager.GetString("PowerKw", resourceCulture);
            }
        }
        
        internal static string Priority {
            get {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        
        internal static string RelaysAndSwitches {
            get {
                return ResourceManager.GetString("RelaysAndSwitches", resourceCulture);
            }
        }
        
        internal static string RememberMe {
            get {
                return ResourceManager.GetString("RememberMe", resourceCulture);
            }
        }
        
        internal static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        internal static string RunningHoursH {
            get {
                return ResourceManager.GetString("RunningHoursH", resourceCulture);
            }
        }
        
        internal static string SavingsEst {
            get {
                return ResourceManager.GetString("SavingsEst", resourceCulture);
            }
        }
        
        internal static string Scheduling {
            get {
                return ResourceManager.GetString("Scheduling", resourceCulture);
            }
        }
        
        internal static string SelectThermostat {
            get {
                return ResourceManager.GetString("SelectThermostat", resourceCulture);
            }
        }
        
        internal static string SignOut {
            get {
                return ResourceManager.GetString("SignOut", resourceCulture);
            }
        }
        
        internal static string Solar {
            get {
                return ResourceManager.GetString("Solar", resourceCulture);
            }
        }
        
        internal static string SolarAndCloudCover {
            get {
                return ResourceManager.GetString("SolarAndCloudCover", resourceCulture);
            }
        }
        
        internal static string SolarGeneration {
            get {
                return ResourceManager.GetString("SolarGeneration", resourceCulture);
            }
        }
        
        internal static string SolarOffPeak {
            get {
                return ResourceManager.GetString("SolarOffPeak", resourceCulture);
            }
        }
        
        internal static string SolarOnPeak {
            get {
                return ResourceManager.GetString("SolarOnPeak", resourceCulture);
            }
        }
        
        internal static string SomethingWentWrong {
            get {
                return ResourceManager.GetString("SomethingWentWrong", resourceCulture);
            }
        }
        
        internal static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        
        internal static string StatusAsOf {
            get {
                return ResourceManager.GetString("StatusAsOf", resourceCulture);
            }
        }
        
        internal static string Storage {
            get {
                return ResourceManager.GetString("Storage", resourceCulture);
            }
        }
        
        internal static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        internal static string SubmitChangeRequest {
            get {
                return ResourceManager.GetString("SubmitChangeRequest", resourceCulture);
            }
        }
        
        internal static string SubmitLimits {
            get {
                return ResourceManager.GetString("SubmitLimits", resourceCulture);
            }
        }
        
        internal static string SubmitPriorities {
            get {
                return ResourceManager.GetString("SubmitPriorities", resourceCulture);
            }
        }
        
        internal static string SubscriptionExpiredMessage {
            get {
                return ResourceManager.GetString("SubscriptionExpiredMessage", resourceCulture);
            }
        }
        
        internal static string TemperatureKwh {
            get {
                return ResourceManager.GetString("TemperatureKwh", resourceCulture);
            }
        }
        
        internal static string TempsAndHvacActivity {
            get {
                return ResourceManager.GetString("TempsAndHvacActivity", resourceCulture);
            }
        }
        
        internal static string Thermal {
            get {
                return ResourceManager.GetString("Thermal", resourceCulture);
            }
        }
        
        internal static string ThermostatOverrideCancelError {
            get {
                return ResourceManager.GetString("ThermostatOverrideCancelError", resourceCulture);
            }
        }
        
        internal static string ThermostatOverrideCancelled {
            get {
                return ResourceManager.GetString("ThermostatOverrideCancelled", resourceCulture);
            }
        }
        
        internal static string Thermostats {
            get {
                return ResourceManager.GetString("Thermostats", resourceCulture);
            }
        }
        
        internal static string ThisMonth {
            get {
                return ResourceManager.GetString("ThisMonth", resourceCulture);
            }
        }
        
        internal static string ThisMonthsCostsEst {
            get {
                return ResourceManager.GetString("ThisMonthsCostsEst", resourceCulture);
            }
        }
        
        internal static string TotalKwh {
            get {
                return ResourceManager.GetString("TotalKwh", resourceCulture);
            }
        }
        
        internal static string TotalSolar {
            get {
                return ResourceManager.GetString("TotalSolar", resourceCulture);
            }
        }
        
        internal static string UpcomingWeather {
            get {
                return ResourceManager.GetString("UpcomingWeather", resourceCulture);
            }
        }
        
        internal static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }
        
        internal static string UpdateSuccessful {
            get {
                return ResourceManager.GetString("UpdateSuccessful", resourceCulture);
            }
        }
        
        internal static string UsageDollarSign {
            get {
                return ResourceManager.GetString("UsageDollarSign", resourceCulture);
            }
        }
        
        internal static string UsageKwh {
            get {
                return ResourceManager.GetString("UsageKwh", resourceCulture);
            }
        }
        
        internal static string Vacation {
            get {
                return ResourceManager.GetString("Vacation", resourceCulture);
            }
        }
        
        internal static string VoltageOneV {
            get {
                return ResourceManager.GetString("VoltageOneV", resourceCulture);
            }
        }
        
        internal static string Voltages {
            get {
                return ResourceManager.GetString("Voltages", resourceCulture);
            }
        }
        
        internal static string VoltageTwoV {
            get {
                return ResourceManager.GetString("VoltageTwoV", resourceCulture);
            }
        }
        
        internal static string WelcomeBack {
            get {
                return ResourceManager.GetString("WelcomeBack", resourceCulture);
            }
        }
        
        internal static string WholeHome {
            get {
                return ResourceManager.GetString("WholeHome", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        internal static string YouHaveNoNotifications {
            get {
                return ResourceManager.GetString("YouHaveNoNotifications", resourceCulture);
            }
        }
        
        internal static string Average {
            get {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }
        
        internal static string CurrentExport {
            get {
                return ResourceManager.GetString("CurrentExport", resourceCulture);
            }
        }
        
        internal static string CurrentImport {
            get {
                return ResourceManager.GetString("CurrentImport", resourceCulture);
            }
        }
        
        internal static string DayToNowExport {
            get {
                return ResourceManager.GetString("DayToNowExport", resourceCulture);
            }
        }
        
        internal static string DayToNowImport {
            get {
                return ResourceManager.GetString("DayToNowImport", resourceCulture);
            }
        }
        
        internal static string ExportFromGrid {
            get {
                return ResourceManager.GetString("ExportFromGrid", resourceCulture);
            }
        }
        
        internal static string ExportToGrid {
            get {
                return ResourceManager.GetString("ExportToGrid", resourceCulture);
            }
        }
        
        internal static string Idle {
            get {
                return ResourceManager.GetString("Idle", resourceCulture);
            }
        }
        
        internal static string Temp_RequestingThermostatSchedule_ErrorRetrieved {
            get {
                return ResourceManager.GetString("Temp_RequestingThermostatSchedule_ErrorRetrieved", resourceCulture);
            }
        }
        
        internal static string WholeHomeExports {
            get {
                return ResourceManager.GetString("WholeHomeExports", resourceCulture);
            }
        }
        
        internal static string WholeHomeImports {
            get {
                return ResourceManager.GetString("WholeHomeImports", resourceCulture);
            }
        }
    }
}
