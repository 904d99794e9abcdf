/*
 * Tags which kind of JSON value a node holds, from String (0) to Null (5).
 */
namespace Boomlagoon.JSON {
	public enum JSONValueType {
		String = 0,
		Number = 1,
		Object = 2,
		Array = 3,
		Boolean = 4,
		Null = 5
	}
}
