/*
 * Lists pet abilities. None is 0 and is the default, and Poisonous is 1.
 */
namespace Pet {
	public enum PetAbilityId {
		None,
		Poisonous
	}
}
