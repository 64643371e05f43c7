// Stand-in for the portal's REST server: the state it serves (loaded from seed.json and changed by
// the writes) and the pages computed from it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApiServer
{
    public class State
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string SubscriptionExpiredMessage { get; set; }
        public List<User> Users { get; set; }
        public Site Site { get; set; }
    }

    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public DateTime SubscriptionExpires { get; set; }
        public List<string[]> PushDevices { get; } = new List<string[]>();
        public Dictionary<string, string[]> PushTags { get; } = new Dictionary<string, string[]>();
        public int PasswordResets { get; set; }
    }

    public record Entry(double startHour, double endHour, int coolTemp, int heatTemp);

    public record Note(DateTime Time, string Message, int Priority);

    /// <summary>A thermostat (Mode, set points) or a switch (State); Load in kW while running.</summary>
    public class Device
    {
        public Guid Guid { get; set; }
        public Guid HostDeviceGuid { get; set; }
        public string Name { get; set; }
        public double Load { get; set; }
        public int Priority { get; set; }
        public bool State { get; set; }
        public string Mode { get; set; }
        public double CoolTemp { get; set; }
        public double HeatTemp { get; set; }
        public double CurrentTemp { get; set; }
        public bool Overridden { get; set; }
        public Entry[][] Normal { get; set; }
        public Entry[][] Vacation { get; set; }
        public string ChangedBy { get; set; }
        public DateTime? ChangedOn { get; set; }
        public bool Running => Mode == null ? State : Mode != "Off";
    }

    public class Rates
    {
        public double OnPeak { get; set; }
        public double OffPeak { get; set; }
        public double Demand { get; set; }
        public double Co2KgPerKwh { get; set; }
    }

    /// <summary>What the site draws at one moment, after demand control has shed what it must.</summary>
    public record Live(double Demand, double Solar, double Limit, bool OnPeak, HashSet<Guid> Shed, List<Device> Running);

    public class Site
    {
        public static readonly string[] Modes = { "Off", "Heat", "Cool", "Auto" };

        public Guid GatewayGuid { get; set; }
        public int[] OnPeakHours { get; set; }
        public Rates Rates { get; set; }
        public double[] Voltages { get; set; }
        public bool IsDemandControlEnabled { get; set; }
        public string[] Schedules { get; set; }
        public string ActiveSchedule { get; set; }
        public string[] OverrideDurations { get; set; }
        public string OverrideDuration { get; set; }
        public List<Device> Tstats { get; set; }
        public List<Device> Switches { get; set; }
        public double[][] DemandLimits { get; set; }
        public List<SeedNote> Notifications { get; set; }
        public List<Note> Notes { get; } = new List<Note>();
        public string ScheduleChangedBy { get; set; }
        public DateTime ScheduleChangedOn { get; set; }
        public Dictionary<string, double[][][]> Schedule { get; set; }
        public double[][] Hours { get; set; }
        public double[][] ThisMonth { get; set; }
        public double[][] LastMonth { get; set; }
        public double[][] LastYear { get; set; }
        public double[][] Forecast { get; set; }
        public Dictionary<string, string[][]> Popups { get; set; }

        public IEnumerable<Device> Devices => Tstats.Concat(Switches);

        /// <summary>Gives every thermostat its own copy of the seed schedule and dates the notes.</summary>
        public void Prepare(DateTime now)
        {
            Entry[][] Rows(double[][][] rows) => rows.Select(r => r.Select(e => new Entry(e[0], e[1], (int)e[2], (int)e[3])).ToArray()).ToArray();
            foreach (var t in Tstats)
            {
                t.Normal = Rows(Schedule["Normal"]);
                t.Vacation = Rows(Schedule["Vacation"]);
                t.ChangedBy = ScheduleChangedBy;
                t.ChangedOn = ScheduleChangedOn;
            }
            Notes.AddRange(Notifications.Select(n => new Note(now.AddHours(-n.HoursAgo), n.Message, n.Priority)));
        }

        public void Notify(DateTime now, string message) => Notes.Insert(0, new Note(now, message, 2));

        static double R(double x) => Math.Round(x, 2);

        static double Lerp(double[][] hours, DateTime now, int column)
        {
            var a = hours[now.Hour][column];
            var b = hours[(now.Hour + 1) % 24][column];
            return a + (b - a) * now.Minute / 60.0;
        }

        public bool IsOnPeak(DateTime t) =>
            t.DayOfWeek != DayOfWeek.Saturday && t.DayOfWeek != DayOfWeek.Sunday && t.Hour >= OnPeakHours[0] && t.Hour < OnPeakHours[1];

        /// <summary>
        /// Base use from the hourly profile plus the running devices, less solar. With demand
        /// control on, devices are shed by priority (lowest first, never 0) until under the limit.
        /// </summary>
        public Live Now(DateTime now)
        {
            var onPeak = IsOnPeak(now);
            var limit = DemandLimits[now.Month - 1][onPeak ? 0 : 1];
            var solar = Lerp(Hours, now, 1);
            var running = Devices.Where(d => d.Running).ToList();
            var demand = Lerp(Hours, now, 0) + running.Sum(d => d.Load) - solar;
            var shed = new HashSet<Guid>();
            if (IsDemandControlEnabled)
            {
                foreach (var d in running.Where(d => d.Priority > 0).OrderBy(d => d.Priority))
                {
                    if (demand <= limit) break;
                    shed.Add(d.Guid);
                    demand -= d.Load;
                }
            }
            return new Live(R(demand), R(solar), limit, onPeak, shed, running.Where(d => !shed.Contains(d.Guid)).ToList());
        }

        public object NowPage(DateTime now)
        {
            var live = Now(now);
            double DayToNow(int column) =>
                Enumerable.Range(0, now.Hour).Sum(h => Hours[h][column]) + Hours[now.Hour][column] * now.Minute / 60.0;
            return new
            {
                PopupText = Popups["NowPage"],
                StatusAsOf = now,
                live.Demand,
                DemandLimit = live.Limit,
                IsOnPeak = live.OnPeak,
                UsageType = live.Demand > 0.05 ? "Import" : live.Demand < -0.05 ? "Export" : "Idle",
                DayToNowUsage = R(DayToNow(0) - DayToNow(1)),
                VoltageOne = R(Voltages[0] + Math.Sin(now.Minute) * 0.6),
                VoltageTwo = R(Voltages[1] + Math.Cos(now.Minute) * 0.6),
                GenerationCurrent = live.Solar,
                GenerationDayToNow = R(DayToNow(1)),
                MajorLoads = live.Running.OrderByDescending(d => d.Load).Select(d => new { d.Name, d.Load }),
            };
        }

        /// <summary>The seed's daily (or monthly) rows of a period with their dates:
        /// [on kWh, off kWh, on kW, off kW, solar on kWh, solar off kWh, out min °F, out max °F, cloud %].</summary>
        public List<(DateTime Date, double[] Row, int Days)> Period(string name, DateTime now)
        {
            var first = new DateTime(now.Year, now.Month, 1);
            switch (name)
            {
                case "ThisMonth":
                    return ThisMonth.Take(now.Day).Select((r, i) => (first.AddDays(i), r, 1)).ToList();
                case "LastMonth":
                    var last = first.AddMonths(-1);
                    return LastMonth.Take(DateTime.DaysInMonth(last.Year, last.Month)).Select((r, i) => (last.AddDays(i), r, 1)).ToList();
                default:
                    return LastYear.Select((r, i) => (new DateTime(now.Year - 1, i + 1, 1), r, DateTime.DaysInMonth(now.Year - 1, i + 1))).ToList();
            }
        }

        public object EnergyPage(string period, string popups, DateTime now)
        {
            var rows = Period(period, now);
            return new
            {
                PopupText = Popups[popups],
                Readings = rows.Select(x => new
                {
                    x.Date,
                    OnPeakDemand = x.Row[2],
                    OffPeakDemand = x.Row[3],
                    OnPeakUsage = x.Row[0],
                    OffPeakUsage = x.Row[1],
                    OnPeakGeneration = x.Row[4],
                    OffPeakGeneration = x.Row[5],
                }),
                OnPeakMaxDemand = rows.Max(x => x.Row[2]),
                OffPeakMaxDemand = rows.Max(x => x.Row[3]),
                OnPeakEnergyUsage = R(rows.Sum(x => x.Row[0])),
                OffPeakEnergyUsage = R(rows.Sum(x => x.Row[1])),
                OnPeakEnergyGeneration = R(rows.Sum(x => x.Row[4])),
                OffPeakEnergyGeneration = R(rows.Sum(x => x.Row[5])),
            };
        }

        /// <summary>
        /// Indoor temperature is the outside average held between the thermostat's set points (8°F
        /// wider while off); the system runs 1.5 h a day per °F it holds off the outside.
        /// </summary>
        public object ThermalPage(string period, string popups, DateTime now)
        {
            if (Tstats.Count == 0) return null;
            var rows = Period(period, now);
            return new
            {
                PopupText = Popups[popups],
                OutsideTemperatures = rows.Select(x => new { x.Date, MinTemperature = x.Row[6], MaxTemperature = x.Row[7] }),
                MinOutsideTemperature = rows.Min(x => x.Row[6]),
                MaxOutsideTemperature = rows.Max(x => x.Row[7]),
                ThermostatDatas = Tstats.Select(t =>
                {
                    var readings = rows.Select(x =>
                    {
                        var outside = (x.Row[6] + x.Row[7]) / 2;
                        var off = t.Mode == "Off";
                        var indoor = Math.Clamp(outside, t.HeatTemp - (off ? 8 : 0), t.CoolTemp + (off ? 8 : 0));
                        var hours = off ? 0 : Math.Min(24, Math.Abs(outside - indoor) * 1.5) * x.Days;
                        return new { x.Date, IndoorTemperature = R(indoor), RunningHours = R(hours) };
                    }).ToList();
                    var hours = readings.Sum(r => r.RunningHours);
                    return new
                    {
                        t.Guid,
                        t.Name,
                        Readings = readings,
                        MinIndoorTemperature = readings.Min(r => r.IndoorTemperature),
                        MaxIndoorTemperature = readings.Max(r => r.IndoorTemperature),
                        RunningHours = R(hours),
                        ActivityPercent = R(hours / (24.0 * rows.Sum(x => x.Days)) * 100),
                    };
                }),
            };
        }

        public object SolarPage(string period, string popups, DateTime now)
        {
            var rows = Period(period, now);
            double on = rows.Sum(x => x.Row[4]), off = rows.Sum(x => x.Row[5]), total = on + off;
            var used = rows.Sum(x => x.Row[0] + x.Row[1]);
            var current = period == "ThisMonth";
            return new
            {
                PopupText = Popups[popups],
                Readings = rows.Select(x => new { x.Date, OnPeak = x.Row[4], OffPeak = x.Row[5], CloudCover = x.Row[8] }),
                OnPeak = R(on),
                OffPeak = R(off),
                OnPeakPercent = total > 0 ? R(on / total * 100) : 0,
                OffPeakPercent = total > 0 ? R(off / total * 100) : 0,
                TotalEnergy = R(used),
                EnergyFromSolar = R(Math.Min(total, used)),
                EnergyFromGrid = R(used - Math.Min(total, used)),
                GenerationTotal = R(total),
                GenerationCo2Offset = R(total * Rates.Co2KgPerKwh),
                CurrentGeneration = current ? Now(now).Solar : 0,
                StatusAsOf = current ? now : (DateTime?)null,
                UpcomingWeather = current
                    ? Forecast.Select((f, i) => new { Date = now.Date.AddDays(i + 1), CloudCover = f[0], HighTemperature = f[1], LowTemperature = f[2] })
                    : null,
            };
        }

        /// <summary>Month to date in kWh and kW (the highest on-peak demand); costs: usage at the on/off-peak
        /// rates, demand at the highest on-peak demand; savings are what the off-peak energy would have
        /// cost on peak. This month's costs are projected to its end.</summary>
        public object BillingPage(DateTime now)
        {
            (double Usage, double Demand, double Savings) Costs(string period)
            {
                var rows = Period(period, now);
                return (rows.Sum(x => x.Row[0] * Rates.OnPeak + x.Row[1] * Rates.OffPeak),
                        rows.Max(x => x.Row[2]) * Rates.Demand,
                        rows.Sum(x => x.Row[1] * (Rates.OnPeak - Rates.OffPeak)));
            }
            var monthRows = Period("ThisMonth", now);
            var month = Costs("ThisMonth");
            var last = Costs("LastMonth");
            return new
            {
                PopupText = Popups["BillingPage"],
                MonthToDateUsage = R(monthRows.Sum(x => x.Row[0] + x.Row[1])),
                MonthToDateDemand = monthRows.Max(x => x.Row[2]),
                SavingsMonthToDate = R(month.Savings),
                SavingsLastMonth = R(last.Savings),
                ThisMonthsCostsUsage = R(month.Usage / now.Day * DateTime.DaysInMonth(now.Year, now.Month)),
                ThisMonthsCostsDemand = R(month.Demand),
                LastMonthsCostsUsage = R(last.Usage),
                LastMonthsCostsDemand = R(last.Demand),
            };
        }

        public object ControlPage(DateTime now)
        {
            var live = Now(now);
            return new
            {
                Success = true,
                PopupText = Popups["ControlPage"],
                GatewayGuid,
                Tstats = Tstats.Select(t => new
                {
                    t.Guid, t.HostDeviceGuid, t.Name, t.Mode, t.CoolTemp, t.HeatTemp, t.CurrentTemp,
                    IsShedding = live.Shed.Contains(t.Guid),
                    ScheduleIsBeingOverriden = t.Overridden,
                }),
                Switches = Switches.Select(s => new
                {
                    s.Guid, s.HostDeviceGuid, s.Name,
                    CurrentLoad = s.State && !live.Shed.Contains(s.Guid) ? s.Load : 0,
                    s.State,
                    IsBeingShed = live.Shed.Contains(s.Guid),
                }),
                Schedules,
                ActiveSchedule,
                OverrideDurations,
                OverrideDuration,
                IsDemandControlEnabled,
                IsShedding = live.Shed.Count > 0,
            };
        }

        public object DefaultPayload(DateTime now) => new
        {
            Success = true,
            GatewayGuid,
            NowPage = NowPage(now),
            BillingPage = BillingPage(now),
            EnergyPage = EnergyPage("ThisMonth", "EnergyPage", now),
            ThermalPage = ThermalPage("ThisMonth", "ThermalPage", now),
            SolarPage = SolarPage("ThisMonth", "SolarPage", now),
            ControlPage = ControlPage(now),
            NotificationsPage = new
            {
                Notifications = Notes.OrderByDescending(n => n.Time)
                    .Select(n => new { DateTimeLocal = n.Time.ToString("yyyy-MM-ddTHH:mm:ss"), n.Message, n.Priority }),
            },
        };

        public object HistoricalPayload(DateTime now)
        {
            object Data(string period, string name) => new
            {
                EnergyPage = EnergyPage(period, name + "EnergyPage", now),
                ThermalPage = ThermalPage(period, name + "ThermalPage", now),
                SolarPage = SolarPage(period, name + "SolarPage", now),
            };
            return new { Success = true, LastMonthData = Data("LastMonth", "LastMonth"), LastYearData = Data("LastYear", "LastYear") };
        }

        /// <summary>The block of the active schedule that covers this moment (Normal: a row a day from
        /// Monday; Vacation: weekdays, weekend).</summary>
        public Entry CurrentEntry(Device t, DateTime now)
        {
            var weekend = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
            var row = ActiveSchedule == "Vacation" ? t.Vacation[weekend ? 1 : 0] : t.Normal[((int)now.DayOfWeek + 6) % 7];
            var hour = now.Hour + now.Minute / 60.0;
            return row.LastOrDefault(e => e.startHour <= hour) ?? row[0];
        }
    }

    public class SeedNote
    {
        public double HoursAgo { get; set; }
        public string Message { get; set; }
        public int Priority { get; set; }
    }
}
