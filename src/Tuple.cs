/// <summary>
/// A small mutable pair and triple with public fields; the triple extends the pair, adding Third.
/// </summary>
public class Tuple<T1, T2> {
	public T1 First;
	public T2 Second;

	public Tuple (T1 first, T2 second) {
		First = first;
		Second = second;
	}
}

public class Tuple<T1, T2, T3> : Tuple<T1, T2> {
	public T3 Third;

	public Tuple (T1 first, T2 second, T3 third) : base (first, second) {
		Third = third;
	}
}
