/*
 * Names the kinds of scenery prop: trees, bushes, rocks, grass and flowers.
 */
namespace Game.Client
{
    public enum PropKind
    {
        Tree, Pine, DeadTree, Bush, Rock, Grass, DryGrass, TwistedTree, Flower,
    }
}
