using System.Linq;

namespace CalveLix.Shared.Models.IncidentManager.Sync
{
	public class IMDownloadData
	{
		public string LastSyncDate { get; set; }
		public Person[] Persons { get; set; }
		public Site[] Sites { get; set; }
		public Building[] Buildings { get; set; }
		public SysPersonType[] SysPersonTypes { get; set; }
		public SysIncidentType[] SysIncidentTypes { get; set; }
		public SysIncidentSeverity[] SysIncidentSeveritys { get; set; }
		public Country[] SysCountries { get; set; }

		public override string ToString() => $"{{ 'Persons':[{string.Join(",", Persons?.Select(x => x.ToString()).ToArray() ?? new string[0])}], 'Sites':[{string.Join(",", Sites?.Select(x => x.ToString()).ToArray() ?? new string[0])}],  'Buildings':[{string.Join(",", Buildings?.Select(x => x.ToString()).ToArray() ?? new string[0])}], 'SysPersonTypes':[{string.Join(",", SysPersonTypes?.Select(x => x.ToString()).ToArray() ?? new string[0])}], 'SysIncidentTypes':[{string.Join(",", SysIncidentTypes?.Select(x => x.ToString()).ToArray() ?? new string[0])}], 'SysIncidentSeveritys':[{string.Join(",", SysIncidentSeveritys?.Select(x => x.ToString()).ToArray() ?? new string[0])}]";

		public bool HasData()
		{
			if ((Sites?.Length ?? 0) == 0)
				if ((Persons?.Length ?? 0) == 0)
					if ((Buildings?.Length ?? 0) == 0)
						if ((SysPersonTypes?.Length ?? 0) == 0)
							if ((SysIncidentTypes?.Length ?? 0) == 0)
								if ((SysIncidentSeveritys?.Length ?? 0) == 0)
									if ((SysCountries?.Length ?? 0) == 0)
										return false;
			return true;
		}
	}
}
