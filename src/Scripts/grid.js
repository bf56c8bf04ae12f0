// Fills a table from the controller's grid JSON ({ total, page, records, rows }), with a search box and paging.
// columns: keys of a row (or indexes of row.cell); actions(row): extra HTML for a row's last cell.
function grid(id, url, columns, actions, extra) {
    var state = { page: 1, rows: 10, searchText: '', sidx: '', sord: 'asc' };
    var box = document.getElementById(id);
    box.innerHTML = '<p><input class="search" placeholder="Search"> <button class="go">Search</button></p>' +
        '<table border="1"><thead><tr>' + columns.map(function (c) { return '<th>' + c + '</th>'; }).join('') +
        '<th></th></tr></thead><tbody></tbody></table>' +
        '<p><button class="prev">&lt;</button> <span class="info"></span> <button class="next">&gt;</button></p>';
    function value(row, key) { var v = row.cell ? row.cell[key] : row[key]; return v === null || v === undefined ? '' : text(v); }
    function load() {
        var query = Object.assign({}, state, extra ? extra() : {});
        fetch(url + '?' + new URLSearchParams(query), { credentials: 'same-origin' }).then(function (r) { return r.json(); }).then(function (data) {
            var rows = data.rows || data.golfers || [];
            box.querySelector('tbody').innerHTML = rows.map(function (row) {
                return '<tr>' + columns.map(function (c) { return '<td>' + value(row, c) + '</td>'; }).join('') +
                    '<td>' + (actions ? actions(row) : '') + '</td></tr>';
            }).join('');
            box.querySelector('.info').textContent = 'page ' + data.page + ' of ' + (data.total || 1) + ', ' + data.records + ' records';
            state.total = data.total || 1;
        });
    }
    box.querySelector('.go').onclick = function () { state.searchText = box.querySelector('.search').value; state.page = 1; load(); };
    box.querySelector('.prev').onclick = function () { if (state.page > 1) { state.page--; load(); } };
    box.querySelector('.next').onclick = function () { if (state.page < state.total) { state.page++; load(); } };
    box.reload = load;
    load();
    return box;
}

// A value shown as text, not as markup.
function text(v) { return String(v).replace(/&/g, '&amp;').replace(/</g, '&lt;'); }

// An order's items (Quantity, Name, UnitPrice, Options), a line each.
function orderItems(list) {
    return list.map(function (i) {
        return i.Quantity + ' x ' + i.Name + ' @ ' + i.UnitPrice + (i.Options.length ? ' (' + i.Options.join(', ') + ')' : '');
    }).join('<br>');
}

// Shows what GetOrderByID answers for the order in the element #details.
function details(url, id) {
    send('GET', url, { orderID: id }).then(function (d) {
        var o = d.Records;
        document.getElementById('details').innerHTML = !o ? d.api_status : 'Order ' + o.orderID + ' of ' + text(o.golferName) + ' at ' + o.Latitude + ', ' + o.Longitude + '<br>' +
            orderItems(o.itemsOrdered) +
            '<br>Bill ' + o.billAmount + ', tax ' + o.TaxAmount + ', platform fee ' + o.GolferPlatformFee + ', total ' + o.Total;
    });
}

// Posts (or gets) a form-encoded request and shows the JSON answer.
function send(method, url, data) {
    var body = new URLSearchParams(data);
    var request = method === 'GET' ? fetch(url + '?' + body, { credentials: 'same-origin' })
        : fetch(url, { method: 'POST', body: body, credentials: 'same-origin' });
    return request.then(function (r) { return r.json(); });
}
