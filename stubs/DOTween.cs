// Stand-in for the tweening package: MainGameLogic imports the namespace and calls nothing in it.
namespace DG.Tweening { }
