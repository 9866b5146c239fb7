using QuaneTia.Models;

namespace QuaneTia
{
    /// <summary>
    /// One piece of a room contract's season and the surcharge that applies over it.
    /// </summary>
    public class SchPair
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public float Price { get; set; }

        /// <summary>
        /// Cuts the season (whole days, both ends included) at the start and the day after the end
        /// of each surcharge of the contract. Each piece carries the sum of the surcharges covering
        /// it, 0 where none does. Empty when no surcharge touches the season. Example: season 1-31
        /// Jan with 15 over 10-20 Jan gives 1-9 Jan 0, 10-20 Jan 15, 21-31 Jan 0.
        /// </summary>
        public static List<SchPair> getSchPeriods(RoomContract roomcontract)
        {
            var start = roomcontract.startseason.Date;
            var end = roomcontract.endseason.Date;
            var surcharges = roomcontract.Contract.Surcharges.Where(s => s.startdate.Date <= end && s.enddate.Date >= start).ToList();
            var periods = new List<SchPair>();
            if (!surcharges.Any())
            {
                return periods;
            }
            var cuts = surcharges.SelectMany(s => new[] { s.startdate.Date, s.enddate.Date.AddDays(1) })
                .Where(d => d > start && d <= end).Append(start).Distinct().OrderBy(d => d).ToList();
            for (int i = 0; i < cuts.Count; i++)
            {
                var from = cuts[i];
                periods.Add(new SchPair
                {
                    Start = from,
                    End = i < cuts.Count - 1 ? cuts[i + 1].AddDays(-1) : end,
                    Price = surcharges.Where(s => s.startdate.Date <= from && s.enddate.Date >= from).Sum(s => s.price)
                });
            }
            return periods;
        }
    }
}
