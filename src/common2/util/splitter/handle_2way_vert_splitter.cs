using Microsoft.Toolkit.Uwp.UI.Controls;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace common2.util.splitter {
// A top and a bottom row with a splitter between: the bottom row keeps fixed_grid_height when
// the window is resized, the top row takes the rest.
public class handle_2way_vert_splitter {
	readonly Grid grid_, top_, bottom_;
	readonly GridSplitter splitter_;
	double fixed_grid_height_;

	public handle_2way_vert_splitter(Grid grid, Grid top, Grid bottom, GridSplitter s) {
		(grid_, top_, bottom_, splitter_) = (grid, top, bottom, s);
	}

	public double fixed_grid_height {
		get => fixed_grid_height_;
		set {
			fixed_grid_height_ = value;
			grid_.RowDefinitions[Grid.GetRow(bottom_)].Height = new GridLength(value);
		}
	}

	public void adjust_min_height() {
		grid_.RowDefinitions[Grid.GetRow(bottom_)].MinHeight = bottom_.MinHeight;
		grid_.MinHeight = top_.MinHeight + splitter_.Height + bottom_.MinHeight;
	}
}
}
