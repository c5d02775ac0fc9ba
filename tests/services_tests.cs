/*
 * Tests of shared services: calc_binding raising dependent property names, a timer that ticks only
 * while enabled and is listed by all_timers, read_url on a refused connection, turning an e-mail
 * into a name, and comparing version numbers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using common2.binding;
using common2.util;
using common2.util.timer_util;
using common2.util.version;
using Xunit;

public class services_tests {
	class trial_model : calc_binding {
		public int type;
		/// <summary>
		/// show_trial_text is computed from type through expression_value, which is given both
		/// property names.
		/// </summary>
		public bool show_trial_text => expression_value(type == 0, "type", "show_trial_text");
		public void changed(string name) => invoke(name);
		/// <summary>
		/// The event passes subscribers to the base _propertyChanged, so the test can listen.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged { add => _propertyChanged += value; remove => _propertyChanged -= value; }
	}

	[Fact]
	public void calc_binding_raises_the_names_that_depend_on_a_change() {
		var m      = new trial_model();
		var raised = new List<string>();
		m.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
		// The value is read once before type changes. Raising "type" is then expected to raise
		// "show_trial_text" right after it.
		_ = m.show_trial_text;
		m.changed("type");
		Assert.Equal(new[] { "type", "show_trial_text" }, raised);
	}

	[Fact]
	public async Task timer_ticks_only_while_enabled() {
		var ticks = 0;
		// The timer is not enabled when made. The first wait shows it does not tick by itself, and
		// the last wait shows it stops once disabled.
		var t     = new timer(() => ticks++, "test") { interval_ms = 10 };
		await Task.Delay(100);
		Assert.Equal(0, ticks);
		t.is_enabled = true;
		await Task.Delay(200);
		t.is_enabled = false;
		var seen = ticks;
		await Task.Delay(100);
		Assert.True(seen > 0);
		Assert.Equal(seen, ticks);
		Assert.Contains("test: every 10 ms", all_timers.inst.dump());
	}

	[Fact]
	public async Task read_url_gives_empty_text_for_a_refused_address() {
		// Nothing listens on port 1 of the loopback address, so the call is expected to give empty
		// text and not throw.
		Assert.Equal("", await http_util.read_url("http://127.0.0.1:1/x"));
	}

	[Fact]
	public void email_to_name_makes_words_of_the_local_part() {
		Assert.Equal("John Smith", server_util.email_to_name("john.smith@example.com"));
		Assert.Equal("Ann", server_util.email_to_name("ann@example.com"));
	}

	[Theory]
	[InlineData("1.2.10", "1.2.9", true)]
	[InlineData("1.2.9", "1.2.9", false)]
	[InlineData("1.1.99", "1.2.0", false)]
	[InlineData("", "1.2.0", false)]
	public void an_offered_version_is_newer_only_when_it_is_above_this_one(string offered, string current, bool newer) {
		Assert.Equal(newer, app_version.is_newer(offered, current));
	}
}
