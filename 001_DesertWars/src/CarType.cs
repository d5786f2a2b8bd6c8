/// <summary>
/// The car models, named as the car ids of the definitions. A byte, because a car's id travels
/// over the network as its CarType value (EnumStringByte).
/// </summary>
public enum CarType : byte {
	Sedan,
	Golf,
	Hummer,
	Police
}
