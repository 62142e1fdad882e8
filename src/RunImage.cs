/*
 * RunImage reuses RankImage unchanged, mapping rank to a letter icon.
 */
using UnityEngine;

public class RunImage : RankImage {

}
