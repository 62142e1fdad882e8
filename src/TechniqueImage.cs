/*
 * Adds nothing to RankImage; its distinct type lets PlayerView find technique images by component
 * type.
 */
using UnityEngine;

public class TechniqueImage : RankImage {
}
