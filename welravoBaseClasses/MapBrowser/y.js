// Убирает элементы управления Яндекс.Карт со страницы (то же, что CMapYandex.RemoveControls)
(function () {
    var divs = document.getElementsByTagName('div');
    for (var i = divs.length - 1; i >= 0; i--) {
        var div = divs[i];
        var className = typeof div.className === 'string' ? div.className : '';
        if (className === 'header'
            || div.id === 'sidebar-container'
            || className === 'map-controls-view'
            || className.indexOf('copyright') >= 0) {
            if (div.parentNode)
                div.parentNode.removeChild(div);
        }
    }
})();
