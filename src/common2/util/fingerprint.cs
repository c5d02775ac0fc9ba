using System;
using common2.settings;

namespace common2.util {
// A stable id of this install, made once and kept in the settings.
public static class fingerprint {
	public static string value() {
		if (sett.inst.fingerprint == "")
			sett.inst.fingerprint = Guid.NewGuid().ToString("N");
		return sett.inst.fingerprint;
	}
}
}
