using Microsoft.Toolkit.Uwp.UI.Controls;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace common2.util.splitter {
// Three columns of a grid with a splitter between each two: a hidden side column and its
// splitter take no room, and the column gets its last width back when it shows again.
public class handle_3way_horiz_splitter {
	readonly Grid top_, left_, mid_, right_;
	readonly GridSplitter s0_, s1_;
	bool show_grid0_ = true, show_grid2_ = true;

	public handle_3way_horiz_splitter(Grid top, Grid left, Grid mid, Grid right, GridSplitter s0, GridSplitter s1) {
		(top_, left_, mid_, right_, s0_, s1_) = (top, left, mid, right, s0, s1);
	}

	public double grid0_width { get; set; }
	public double grid2_width { get; set; }

	public bool show_grid0 {
		get => show_grid0_;
		set {
			if (value == show_grid0_) return;
			show_grid0_ = value;
			grid0_width = show(left_, s0_, value, grid0_width);
		}
	}

	public bool show_grid2 {
		get => show_grid2_;
		set {
			if (value == show_grid2_) return;
			show_grid2_ = value;
			grid2_width = show(right_, s1_, value, grid2_width);
		}
	}

	// Returns the width to give back later.
	double show(Grid side, GridSplitter splitter, bool visible, double width) {
		var column = top_.ColumnDefinitions[Grid.GetColumn(side)];
		if (!visible)
			width = column.ActualWidth > 0 ? column.ActualWidth : width;
		side.set_visible(visible);
		splitter.set_visible(visible);
		column.Width = new GridLength(visible ? width : 0);
		adjust_min_width();
		return width;
	}

	public void adjust_min_width() {
		top_.ColumnDefinitions[Grid.GetColumn(left_)].MinWidth  = show_grid0_ ? left_.MinWidth : 0;
		top_.ColumnDefinitions[Grid.GetColumn(right_)].MinWidth = show_grid2_ ? right_.MinWidth : 0;
		top_.MinWidth = mid_.MinWidth + (show_grid0_ ? left_.MinWidth + s0_.Width : 0) + (show_grid2_ ? right_.MinWidth + s1_.Width : 0);
	}
}
}
