/*
 * Checks that the hybrid page service lists through GetModelList with the page asked for, and that
 * posting with a key adds for key 0 and patches for key 7.
 */
using DataContext.Shared.Library.Interfaces;
using LANBERO.UI.Templates.Services;
using ServiceUtility.Models;

namespace LANBERO.UI.Templates.Tests;

#pragma warning disable CS0618 // The older page services are obsolete but still public.
public class ComponentServiceTests
{
    /// <summary>
    /// Records each call by name so the order can be checked; get by key and post without a key are
    /// not used here and throw.
    /// </summary>
    private sealed class ItemService : HybridPageModelComponentService<int, Item>
    {
        public List<string> Calls { get; } = new();

        public override Task<ServiceResult<IPaginate<Item>>> GetModelList(int? page)
        {
            Calls.Add($"list {page}");
            return Task.FromResult(new ServiceResult<IPaginate<Item>>());
        }

        public override Task<ServiceResult<Item>> GetPageModel(int key) => throw new NotSupportedException();

        public override Task<ServiceResult<bool>> PostPageModel(Item model) => throw new NotSupportedException();

        protected override Task<ServiceResult<bool>> PatchAsync(Item model) => Called("patch");

        protected override Task<ServiceResult<bool>> AddNewAsync(Item model) => Called("add");

        private Task<ServiceResult<bool>> Called(string name)
        {
            Calls.Add(name);
            return Task.FromResult(new ServiceResult<bool>());
        }
    }

    [Fact]
    public async Task HybridListsThroughGetModelListAndTheKeyPicksAddOrPatch()
    {
        var service = new ItemService();

        // The cast picks the list overload taking int? rather than GetPageModel(int key).
        await service.GetPageModel((int?)3);
        await service.PostPageModel(new Item(), 0);
        await service.PostPageModel(new Item(), 7);

        Assert.Equal(new[] { "list 3", "add", "patch" }, service.Calls);
    }
}
