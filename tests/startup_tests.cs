/*
 * Tests of startup: the project picker refusing bad names, first-run detection, the welcome screen
 * refusing a malformed e-mail, and the list of saved projects.
 */
using System;
using System.Threading.Tasks;
using common2;
using common2.settings;
using rel_controls_ui2.load_ui_project;
using rel_controls_ui2.ui_project.project;
using startup;
using startup.projects_pane;
using Xunit;

public class startup_tests {
	[Fact]
	public void a_new_project_with_an_empty_name_is_refused() {
		var picker = new startup_pane_view_model();
		// A name of only spaces counts as empty. No startup is made and a message explains why.
		picker.create("  ");
		Assert.False(picker.go_next);
		Assert.Null(picker.startup);
		Assert.NotEqual("", picker.message);
	}

	[Theory]
	[InlineData("taken")]
	[InlineData("a:b")]
	public void a_new_project_with_a_taken_name_or_one_a_file_name_cannot_hold_is_refused(string name) {
		// "taken" is saved first so that name is in use. "a:b" holds a colon, which the test's
		// title calls a name a file name cannot hold.
		new ui_project_save_to_disk().save(new ui_video_project { project_name = "taken" });
		var picker = new startup_pane_view_model();
		picker.create(name);
		Assert.False(picker.go_next);
		Assert.NotEqual("", picker.message);
	}

	[Fact]
	public void the_first_run_is_the_run_with_no_stored_e_mail_even_with_settings() {
		// A fresh global_state is made on each call, and Activator may use a non-public
		// constructor. Settings exist in both cases, so only the stored e-mail decides the result.
		bool first_run() => ((global_state)Activator.CreateInstance(typeof(global_state), true)).is_first_run;
		sett.inst.user_email = "";
		Assert.True(first_run());
		sett.inst.user_email = "someone@example.com";
		Assert.False(first_run());
	}

	[Fact]
	public async Task a_malformed_e_mail_is_refused() {
		// An address with no dot after the @ is expected to be refused, with a message.
		var welcome = new welcome_screen_view_model { email = "someone@nowhere" };
		await welcome.submit();
		Assert.False(welcome.go_next);
		Assert.NotEqual("", welcome.message);
	}

	[Fact]
	public void the_project_list_shows_the_saved_projects() {
		new ui_project_save_to_disk().save(new ui_video_project { project_name = "holiday" });
		// The list shows the project's name without the .cinematic extension.
		Assert.Contains("holiday", new startup_pane_view_model().projects);
	}
}
