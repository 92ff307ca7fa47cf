// The planets; each value is the def ID of its row in the planet def data
public enum PlanetDefType {
	EARTH,
	MOON
}
