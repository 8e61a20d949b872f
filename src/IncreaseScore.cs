public static class IncreaseScore {
	// One step of a counting-up display: a tenth of the gap (at least 1), never past target.
	public static int plus (int shown, int target) {
		int gap = target - shown;
		if (gap == 0) {
			return target;
		}
		int step = System.Math.Max (System.Math.Abs (gap) / 10, 1);
		return gap > 0 ? shown + step : shown - step;
	}
}
