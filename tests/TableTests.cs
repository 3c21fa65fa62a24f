using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The table's shoe (job 26): TrumpCards and the baccarat values of its cards.
public class TableTests : IDisposable {
	public void Dispose() {
		EngineHost.Reset();
	}

	[Fact]
	public void ShoeHoldsEightDecksWithBaccaratValuesAndInitRefillsIt() {
		TrumpCards shoe = new GameObject("GameControler").AddComponent<TrumpCards>();

		Assert.Equal(52, shoe.allCards.Length);
		Assert.Equal(416, shoe.allCards.Sum(card => card.sets));
		Assert.All(shoe.allCards, card => Assert.Equal(card.num < 10 ? card.num : 0, card.value));
		Assert.All(shoe.allCards.GroupBy(card => card.num), rank => Assert.Equal(4, rank.Count()));
		Assert.Equal(52, shoe.allCards.Select(card => card.image.name).Distinct().Count());

		shoe.allCards[0].sets = 0;
		shoe.allCards[12].sets = 3;
		shoe.Init();
		Assert.Equal(416, shoe.allCards.Sum(card => card.sets));
	}
}
