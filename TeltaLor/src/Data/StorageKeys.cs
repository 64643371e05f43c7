namespace TeltaLor.Data
{
    /// <summary>
    /// Contains constant for keys
    /// </summary>
    public static class StorageKeys
    {
        #region Data
        /// <summary>
        /// These string values are the stored keys themselves. Changing one orphans any data
        /// already saved under the old string, because reads will then look under the new key.
        /// </summary>
        public const string Token = "Token";
        /// <summary>
        /// Each value here is identical to its constant's name. Keep them unique, because two
        /// constants with the same value would read and overwrite the same entry in a shared store.
        /// </summary>
        public const string Username = "Username";

        /// <summary>
        /// Default payload value
        /// </summary>
        public const string DefaultPayload = "DefaultPayload";

        /// <summary>
        /// Historical payload value
        /// </summary>
        public const string HistoricalPayload = "HistoricalPayload";
        /// <summary>
        /// Constants are compiled into the assemblies that use them, so a changed value reaches
        /// another assembly only after that assembly is rebuilt.
        /// </summary>
        public const string ControlSettings = "ControlSettings";
        /// <summary>
        /// Differs from DemandLimitsPopup only by its suffix. The data key and the popup key must
        /// stay distinct strings.
        /// </summary>
        public const string DemandLimits = "DemandLimits";
        /// <summary>
        /// Differs from DemandPrioritiesPopup only by its suffix. Keep the two values different.
        /// </summary>
        public const string DemandPriorities = "DemandPriorities";
        /// <summary>
        /// Differs from ThermostatsPopup only by its suffix. Keep the two values different.
        /// </summary>
        public const string Thermostats = "Thermostats";

        /// <summary>
        /// Gateway Id
        /// </summary>
        public const string GatewayId = "GatewayId";
        /// <summary>
        /// The keys in this region name cached data. The Popups region below holds only keys for
        /// help popups.
        /// </summary>
        public const string Switches = "Switches";
        /// <summary>
        /// Thermostat schedule data
        /// </summary>
        public const string ThermostatSchedule = "ThermostatSchedule";
        /// <summary>
        /// Values for a boolean indicating if user has allowed push notifications or not
        /// </summary>
        public const string IsRegisteredForPushNotifications = "IsRegisteredForPushNotifications";
        /// <summary>
        /// Device token used for push notifications
        /// </summary>
        public const string DeviceToken = "DeviceToken";
        #endregion

        #region Popups

        /// <summary>
        /// Whole Home popup key
        /// </summary>
        public const string WholeHomePopup = "WholeHomePopup";

        /// <summary>
        /// Current demand popup key
        /// </summary>
        public const string CurrentDemandPopup = "CurrentDemandPopup";

        /// <summary>
        /// Major loads popup key
        /// </summary>
        public const string MajorLoadsPopup = "MajorLoadsPopup";
        /// <summary>
        /// Generation popup key
        /// </summary>
        public const string GenerationPopup = "GenerationPopup";
        /// <summary>
        /// Voltages popup key
        /// </summary>
        public const string VoltagesPopup = "VoltagesPopup";

        /// <summary>
        /// Thermostats popup
        /// </summary>
        public const string ThermostatsPopup = "ThermostatsPopup";
        /// <summary>
        /// Scheduling popup key
        /// </summary>
        public const string SchedulingPopup = "SchedulingPopup";
        /// <summary>
        /// Costing month to date popup key
        /// </summary>
        public const string CostingMonthToDatePopup = "CostingMonthToDatePopup";
        /// <summary>
        /// Costing savings popup key
        /// </summary>
        public const string CostingSavingsPopup = "CostingSavingsPopup";

        /// <summary>
        /// Costing this months cost popup key
        /// </summary>
        public const string CostingThisMonthsCostsPopup = "CostingThisMonthsCostsPopup";
        /// <summary>
        /// Costing last months cost popup key
        /// </summary>
        public const string CostingLastMonthsCostsPopup = "CostingLastMonthsCostsPopup";
        /// <summary>
        /// Energy Demand and usage key
        /// </summary>
        public const string EnergyDemandAndUsagePopup = "EnergyDemandAndUsagePopup";
        /// <summary>
        /// Energy this months Month to Date Demand key
        /// </summary>
        public const string EnergyThisMonthMonthToDateDemandPopup = "EnergyThisMonthMonthToDateDemandPopup";
        /// <summary>
        /// Energy this months Month to Date Usage key
        /// </summary>
        public const string EnergyThisMonthMonthToDateUsagePopup = "EnergyThisMonthMonthToDateUsagePopup";
        /// <summary>
        /// Energy this months Month to Date Solar key
        /// </summary>
        public const string EnergyThisMonthMonthToDateSolarPopup = "EnergyThisMonthMonthToDateSolarPopup";
        /// <summary>
        /// Energy last months Demand and usage key
        /// </summary>
        public const string EnergyLastMonthDemandAndUsagePopup = "EnergyLastMonthDemandAndUsagePopup";
        /// <summary>
        /// Energy last months max demand key
        /// </summary>
        public const string EnergyLastMonthMaxDemandPopup = "EnergyLastMonthMaxDemandPopup";
        /// <summary>
        /// Energy last months energy usage key
        /// </summary>
        public const string EnergyLastMonthEnergyUsagePopup = "EnergyLastMonthEnergyUsagePopup";
        /// <summary>
        /// Energy last months energy generation key
        /// </summary>
        public const string EnergyLastMonthEnergyGenerationPopup = "EnergyLastMonthEnergyGenerationPopup";
        /// <summary>
        /// Energy last year Demand and usage key
        /// </summary>
        public const string EnergyLastYearDemandAndUsagePopup = "EnergyLastYearDemandAndUsagePopup";
        /// <summary>
        /// Energy last year max demand key
        /// </summary>
        public const string EnergyLastYearMaxDemandPopup = "EnergyLastYearMaxDemandPopup";
        /// <summary>
        /// Energy last year energy usage key
        /// </summary>
        public const string EnergyLastYearEnergyUsagePopup = "EnergyLastYearEnergyUsagePopup";
        /// <summary>
        /// Energy last year energy generation key
        /// </summary>
        public const string EnergyLastYearEnergyGenerationPopup = "EnergyLastYearEnergyGenerationPopup";
        /// <summary>
        /// Thermal Indoor and Outdoor Temps key
        /// </summary>
        public const string ThermalIndoorAndOutdoorTempsPopup = "ThermalIndoorAndOutdoorTempsPopup";
        /// <summary>
        /// Thermal Month to Date Outdoor Temperature key
        /// </summary>
        public const string ThermalM2DateOutdoorTempPopup = "ThermalM2DateOutdoorTempPopup";
        /// <summary>
        /// Thermal Month to Date HVAC key
        /// </summary>
        public const string ThermalM2DateHvacPopup = "ThermalM2DateHvacPopup";
        /// <summary>
        /// Thermal Month to Date Indoor Temperature key
        /// </summary>
        public const string ThermalM2DateIndoorTempPopup = "ThermalM2DateIndoorTempPopup";
        /// <summary>
        /// Thermal Last Month - Temperatures And HVAC Activity key
        /// </summary>
        public const string ThermalLastMonthTempsAndHvacActivityPopup = "ThermalLastMonthTempsAndHvacActivityPopup";
        /// <summary>
        /// Thermal Last Month - Outside Temperatures key
        /// </summary>
        public const string ThermalLastMonthOutsideTempsPopup = "ThermalLastMonthOutsideTempsPopup";
        /// <summary>
        /// Thermal Last Month - HVAC Activity key
        /// </summary>
        public const string ThermalLastMonthHvacActivityPopup = "ThermalLastMonthHvacActivityPopup";
        /// <summary>
        /// Thermal Last Month - Inside Temperatures key
        /// </summary>
        public const string ThermalLastMonthIndoorTempsPopup = "ThermalLastMonthIndoorTempsPopup";
        /// <summary>
        /// Thermal Last Year - Temperatures And HVAC Activity key
        /// </summary>
        public const string ThermalLastYearTempsAndHvacActivityPopup = "ThermalLastYearTempsAndHvacActivityPopup";
        /// <summary>
        /// Thermal Last Year - Outside Temperatures key
        /// </summary>
        public const string ThermalLastYearOutsideTempsPopup = "ThermalLastYearOutsideTempsPopup";
        /// <summary>
        /// Thermal Last Year - HVAC Activity key
        /// </summary>
        public const string ThermalLastYearHvacActivityPopup = "ThermalLastYearHvacActivityPopup";
        /// <summary>
        /// Thermal Last Year - Inside Temperatures key
        /// </summary>
        public const string ThermalLastYearIndoorTempsPopup = "ThermalLastYearIndoorTempsPopup";
        /// <summary>
        /// Solar and Cloud Cover key
        /// </summary>
        public const string SolarSolarAndCloudCoverPopup = "SolarSolarAndCloudCoverPopup";
        /// <summary>
        /// Solar key
        /// </summary>
        public const string SolarCurrentStatusPopup = "SolarCurrentStatusPopup";
        /// <summary>
        /// Solar distribution key
        /// </summary>
        public const string SolarM2DateDistributionPopup = "SolarM2DateDistributionPopup";
        /// <summary>
        /// Solar - Total Solar key
        /// </summary>
        public const string SolarTotalSolarPopup = "SolarTotalSolarPopup";
        /// <summary>
        /// Solar - Month to Date Solar Generation key
        /// </summary>
        public const string SolarM2DateSolarPopup = "SolarM2DateSolarPopup";
        /// <summary>
        /// Solar Upcoming Weather key
        /// </summary>
        public const string SolarUpcomingWeatherPopup = "SolarUpcomingWeatherPopup";
        /// <summary>
        /// Solar Last Month - On/Off Peak Solar key
        /// </summary>
        public const string SolarLastMonthOnOffPeakSolarPopup = "SolarLastMonthOnOffPeakSolarPopup";
        /// <summary>
        /// Solar Last Month - Distribution key
        /// </summary>
        public const string SolarLastMonthDistributionPopup = "SolarLastMonthDistributionPopup";
        /// <summary>
        /// Solar Last Month - Total Solar Generation key
        /// </summary>
        public const string SolarLastMonthTotalSolarPopup = "SolarLastMonthTotalSolarPopup";
        /// <summary>
        /// Solar Last Month - Solar Generation key
        /// </summary>
        public const string SolarLastMonthSolarGenerationPopup = "SolarLastMonthSolarGenerationPopup";
        /// <summary>
        /// Solar Last Year - On/Off Peak Solar key
        /// </summary>
        public const string SolarLastYearOnOffPeakSolarPopup = "SolarLastYearOnOffPeakSolarPopup";
        /// <summary>
        /// Solar Last Year - Distribution key
        /// </summary>
        public const string SolarLastYearDistributionPopup = "SolarLastYearDistributionPopup";
        /// <summary>
        /// Solar Last Year - Total Solar key
        /// </summary>
        public const string SolarLastYearTotalSolarPopup = "SolarLastYearTotalSolarPopup";
        /// <summary>
        /// Solar Last Year - Solar Generation key
        /// </summary>
        public const string SolarLastYearSolarGenerationPopup = "SolarLastYearSolarGenerationPopup";
        /// <summary>
        /// Demand limits key
        /// </summary>
        public const string DemandLimitsPopup = "DemandLimitsPopup";
        /// <summary>
        /// Demand priorities key
        /// </summary>
        public const string DemandPrioritiesPopup = "DemandPrioritiesPopup";
        #endregion
    }
}
