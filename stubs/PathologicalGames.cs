// Stand-in for the third-party PathologicalGames namespace: TapAttack and TapAttackLocal import it and use nothing from it.
namespace PathologicalGames { }
