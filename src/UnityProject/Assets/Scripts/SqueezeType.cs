// スクイーズのタイプ (NONE: 指定なし)
public enum SqueezeType {
	NONE,
	None,
	Anime,
	Slide
}
