/*
 * The two states a button can be in: Normal or Active.
 */
namespace DraviBex.UI {
	public enum ButtonState {
		Normal,
		Active
	}
}
