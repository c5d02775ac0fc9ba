/*
 * Forces a full collection, runs pending finalizers, then collects again to free what they
 * released.
 */
using System;

namespace common2.util {
public static class gc_util {
	public static void sync_gc_collect() {
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
}
}
